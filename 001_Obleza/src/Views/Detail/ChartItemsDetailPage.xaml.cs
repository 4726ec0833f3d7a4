/*
 * Sets up the chart items detail page so its collection view renders items through a selector that
 * holds a transaction template and a recurring-item template.
 */
using Obleza.Helpers;
using Obleza.ViewModels.Detail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartItemsDetailPage : InitializableContentPage
    {
        public ChartItemsDetailPage()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which creates itemsCollectionView from the
            // XAML; each DataTemplate calls its factory to build the content.
            itemsCollectionView.ItemTemplate = new DateItemDataTemplateSelector
            {
                TransactionTemplate = new DataTemplate(LoadDataTemplate),
                RecurringTemplate = new DataTemplate(() => new RecurringItemTemplate().LoadDataTemplate())
            };
        }
    }
}
