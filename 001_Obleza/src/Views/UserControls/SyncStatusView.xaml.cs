/*
 * Code-behind for a XAML content view whose layout comes entirely from its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyncStatusView : ContentView
    {
        public SyncStatusView()
        {
            // Builds the compiled markup; named child elements exist only after this call.
            InitializeComponent();
        }
    }
}
