/*
 * Code-behind for a content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusyView : ContentView
    {
        public BusyView()
        {
            // Builds the elements declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
