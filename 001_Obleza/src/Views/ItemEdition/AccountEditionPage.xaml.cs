using Obleza.Helpers;

using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemEdition
{
    [XamlFilePath("Views\\ItemEdition\\AccountEditionPage.xaml")]
    public partial class AccountEditionPage : InitializableContentPage
    {
        public AccountEditionPage()
        {
            // Builds the XAML layout; named controls stay null until this runs.
            InitializeComponent();
        }
    }
}
