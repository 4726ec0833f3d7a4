/*
 * Code-behind for a Xamarin.Forms view whose layout is compiled from its XAML markup.
 */
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagesSampleView : ContentView
    {
        public ImagesSampleView()
        {
            // Builds the XAML-defined layout, so named elements are usable only after this call.
            InitializeComponent();
        }
    }
}
