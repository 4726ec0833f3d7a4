// Stand-in for Xamarin.Essentials DeviceInfo: an Android 11 device.
using System;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static DevicePlatform Platform
        {
            get { return DevicePlatform.Android; }
        }

        public static Version Version
        {
            get { return new Version(11, 0); }
        }
    }
}
