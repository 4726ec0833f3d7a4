/*
 * Code-behind for a compiled XAML content view; its constructor just loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountSelectorView : ContentView
    {
        public AccountSelectorView()
        {
            // Builds the controls declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
