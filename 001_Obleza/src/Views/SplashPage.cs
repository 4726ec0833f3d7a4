using Xamarin.Forms;

namespace Obleza.Views
{
    /// <summary>
    /// Shown while the app's Shell is built.
    /// </summary>
    public class SplashPage : ContentPage
    {
    }
}
