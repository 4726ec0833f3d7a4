// Stand-in for Xamarin.Forms.Platform.Android (Xamarin.Forms.Forms): Init installs the no-renderer
// platform instead of the Android renderers.
namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle)
        {
            Platform.Android.NoRendererPlatform.Install();
        }
    }
}
