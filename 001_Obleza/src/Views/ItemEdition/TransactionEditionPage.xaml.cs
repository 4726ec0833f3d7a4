using Xamarin.Forms.Xaml;
using Obleza.Helpers;

namespace Obleza.Views.ItemEdition
{
    [XamlFilePath("Views\\ItemEdition\\TransactionEditionPage.xaml")]
    public partial class TransactionEditionPage : InitializableContentPage
    {
        public TransactionEditionPage()
        {
            // Named controls declared in the markup stay null until this runs.
            this.InitializeComponent();
        }
    }
}
