using Obleza.Helpers;
using Obleza.ViewModels.Tabs;
using Xamarin.Forms;

namespace Obleza.Views.Tabs
{
    public partial class BalancesPage : InitializableContentPage
    {
        public BalancesPage()
        {
            // InitializeComponent must run first, because it assigns the named XAML elements used
            // below.
            InitializeComponent();
            // The factory builds a new AccountItemTemplate for each item, passing this page
            // through parentValues.
            accountsCollectionView.ItemTemplate = new DataTemplate(() => new AccountItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
            accountsCollectionView.GroupHeaderTemplate = GroupHeaderTemplate;
            accountsCollectionView.GroupFooterTemplate = GroupFooterTemplate;
            // nameof keeps the property names checked at compile time, so renaming TotalBalance or
            // TotalForecast updates these calls.
            totalsLayout.Children.Add(CreateBalanceLabel(nameof(BalancesViewModel.TotalBalance)));
            totalsLayout.Children.Add(CreateBalanceLabel(nameof(BalancesViewModel.TotalForecast)));
        }

        private sealed partial class AccountItemTemplate
        {
            internal object[] parentValues;
        }
    }
}
