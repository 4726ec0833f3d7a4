/*
 * Xamarin.Forms ContentView whose content is declared in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls {
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class RecurringItemView : ContentView {
        
        public RecurringItemView() {
            // Builds the XAML-declared content; without this call the view stays empty.
            this.InitializeComponent();
        }
    }
}
