// Stand-in for Xamarin.Forms.Platform.Android (Xamarin.Forms.Forms): Init installs the no-renderer
// platform instead of the Android renderers.
namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle)
        {
            // The XAML loader registers its resources loader with DependencyService: load it first.
            System.Reflection.Assembly.Load(typeof(Xaml.Extensions).Assembly.GetName());
            Platform.Android.NoRendererPlatform.Install();
        }
    }
}
