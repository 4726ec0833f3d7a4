// Stand-in for Mono.Android (Android.OS.BuildVersionCodes): Android API levels.
namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Lollipop = 21,
        M = 23,
        R = 30,
    }
}
