/*
 * Creates the transaction edition page by loading its XAML markup and then calling BuildLayout.
 */
using Obleza.Helpers;

namespace Obleza.Views.ItemEdition
{
    public partial class TransactionEditionPage : InitializableContentPage
    {
        public TransactionEditionPage()
        {
            this.InitializeComponent();
            BuildLayout();
        }
    }
}
