/*
 * Sets up the category editing page and gives its transaction-type and parent-category lists their
 * item templates once the XAML has loaded.
 */
using Obleza.Helpers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemEdition
{
    public partial class CategoryEditionPage : InitializableContentPage
    {
        public CategoryEditionPage()
        {
            InitializeComponent();

            // This must follow InitializeComponent, which creates the named list views.
            transactionTypesView.ItemTemplate = CreateTransactionTypeTemplate();
            parentCategoriesView.ItemTemplate = new DataTemplate(CreateParentCategoryItem);
        }
    }
}
