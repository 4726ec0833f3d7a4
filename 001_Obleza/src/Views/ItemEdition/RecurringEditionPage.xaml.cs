/*
 * Sets up a page whose exclusions layout builds each item from a new template object that is given
 * both the layout and the page.
 */
using Obleza.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemEdition {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecurringEditionPage : InitializableContentPage {
        public RecurringEditionPage() {
            InitializeComponent();
            // This runs after InitializeComponent, which creates exclusionsLayout, and each item
            // gets its own template instance.
            BindableLayout.SetItemTemplate(exclusionsLayout, new DataTemplate(() => new ExclusionItemTemplate { parentValues = new object[] { exclusionsLayout, this } }.LoadDataTemplate()));
        }

        private sealed partial class ExclusionItemTemplate {
            internal object[] parentValues;
        }
    }
}
