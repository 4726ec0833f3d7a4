/*
 * Builds the account edition page from its XAML and gives the category selector its item template.
 */
using Obleza.Helpers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlResourceId("Obleza.src.Views.ItemEdition.AccountEditionPage.xaml", "src/Views/ItemEdition/AccountEditionPage.xaml", typeof(Obleza.Views.ItemEdition.AccountEditionPage))]

namespace Obleza.Views.ItemEdition
{
    public partial class AccountEditionPage : InitializableContentPage
    {
        public AccountEditionPage()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which assigns cclCategorySelector;
            // LoadGroupTemplate is then called to create each item's view.
            BindableLayout.SetItemTemplate(cclCategorySelector, new DataTemplate(LoadGroupTemplate));
        }
    }
}
