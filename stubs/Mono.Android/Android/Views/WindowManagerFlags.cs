// Stand-in for Mono.Android (Android.Views.WindowManagerFlags): window flags.
using System;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        TranslucentStatus = 0x04000000,
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000),
    }
}
