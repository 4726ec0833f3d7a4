/*
 * Static shortcuts to the main display's info, density and rotation; each read queries
 * DeviceDisplay.MainDisplayInfo afresh instead of caching it.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obleza.Helpers
{
    public static class DisplayProvider
    {

        public static DisplayInfo DisplayInfo => DeviceDisplay.MainDisplayInfo;
        public static double Density => DisplayInfo.Density;
        public static DisplayRotation DisplayRotation => DisplayInfo.Rotation;
    }
}
