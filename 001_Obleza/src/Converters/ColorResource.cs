using Xamarin.Forms;

namespace Obleza.Converters
{
    /// <summary>
    /// Looks up a colour of the app's dictionaries for the current theme: "Key_Light" or "Key_Dark",
    /// else "Key".
    /// </summary>
    internal static class ColorResource
    {
        public static Color Get(string key)
        {
            var resources = Application.Current?.Resources;
            if (resources == null)
            {
                return Color.Default;
            }

            var suffix = Application.Current.RequestedTheme == OSAppTheme.Dark ? "_Dark" : "_Light";
            if (resources.TryGetValue(key + suffix, out var themed) && themed is Color themedColor)
            {
                return themedColor;
            }

            return resources.TryGetValue(key, out var plain) && plain is Color color ? color : Color.Default;
        }
    }
}
