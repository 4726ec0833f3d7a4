/*
 * Code-behind for a Xamarin.Forms page deriving from InitializableContentPage.
 */
namespace Obleza.Views.Selection
{
    using Obleza.Helpers;

    using Xamarin.Forms;

    public partial class ImageSelectionPage : InitializableContentPage
    {
        public ImageSelectionPage()
        {
            // Loads the page's controls from its XAML markup.
            this.InitializeComponent();
        }
    }
}
