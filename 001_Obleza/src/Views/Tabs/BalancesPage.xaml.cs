using Obleza.Helpers;
using Xamarin.Forms;

namespace Obleza.Views.Tabs
{
    public partial class BalancesPage : InitializableContentPage
    {
        public BalancesPage()
        {
            // Loads the XAML layout; named controls are null until this runs.
            InitializeComponent();
        }
    }
}
