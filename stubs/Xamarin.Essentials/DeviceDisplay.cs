// Stand-in for Xamarin.Essentials DeviceDisplay: a phone screen of 1080 x 1920 pixels at density 3,
// upright; it never rotates, so MainDisplayInfoChanged is never raised.
using System;

namespace Xamarin.Essentials
{
    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get { return new DisplayInfo(1080, 1920, 3.0, DisplayRotation.Rotation0); }
        }

        public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;
    }
}
