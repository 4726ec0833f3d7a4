using Obleza.Helpers;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Tabs
{
    [XamlFilePath("Views\\Tabs\\MovementsPage.xaml")]
    public partial class MovementsPage : InitializableContentPage
    {
        public MovementsPage()
        {
            // Loads the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
