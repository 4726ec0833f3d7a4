// Stand-in for Xamarin.Essentials ColorExtensions (Android build): System.Drawing colours to
// Android colours.
namespace Xamarin.Essentials
{
    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToPlatformColor(this System.Drawing.Color color)
        {
            return new global::Android.Graphics.Color(color.R, color.G, color.B, color.A);
        }
    }
}
