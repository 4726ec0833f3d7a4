// Stand-in for Xamarin.Forms.Platform.Android (the Android device info): a 1080 x 1920 phone at
// density 3, upright.
namespace Xamarin.Forms.Platform.Android
{
    class PhoneDeviceInfo : Internals.DeviceInfo
    {
        public override Size PixelScreenSize
        {
            get { return new Size(1080, 1920); }
        }

        public override Size ScaledScreenSize
        {
            get { return new Size(360, 640); }
        }

        public override double ScalingFactor
        {
            get { return 3; }
        }
    }
}
