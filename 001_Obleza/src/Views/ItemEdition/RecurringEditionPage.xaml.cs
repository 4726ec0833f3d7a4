using Obleza.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemEdition {
    public partial class RecurringEditionPage : InitializableContentPage {
        public RecurringEditionPage() {
            // Loads the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
