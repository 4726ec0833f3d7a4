/*
 * Builds the view's content from its XAML markup by calling InitializeComponent when the view is
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomeView : ContentView
    {
        public WelcomeView()
        {
            InitializeComponent();
        }
    }
}
