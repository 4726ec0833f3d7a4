/*
 * Sets up the import page's list templates in code after the XAML loads: category mappings use a
 * view factory, transactions are grouped under date headers, and each transaction template
 * receives this page as a parent value.
 */
using Obleza.Helpers;
using Obleza.Services;
using Obleza.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Obleza.Views.Tools
{
    public partial class ImportDataPage : InitializableContentPage
    {
        public ImportDataPage()
        {
            // Must run first, because it creates the named views that the following template
            // assignments use.
            InitializeComponent();

            categoryMappingsView.ItemTemplate = new DataTemplate(CreateCategoryMappingView);
            transactionsView.GroupHeaderTemplate = CreateDateGroupHeaderTemplate();
            transactionsView.ItemTemplate = new DataTemplate(() => new TransactionItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
        }

        private sealed partial class TransactionItemTemplate
        {
            internal object[] parentValues;
        }
    }
}
