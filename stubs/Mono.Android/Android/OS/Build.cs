// Stand-in for Mono.Android (Android.OS.Build): the OS version of the device, Android 11 (API 30).
namespace Android.OS
{
    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt
            {
                get { return BuildVersionCodes.R; }
            }
        }
    }
}
