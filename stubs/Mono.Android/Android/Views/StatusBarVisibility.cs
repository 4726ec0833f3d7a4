// Stand-in for Mono.Android (Android.Views.StatusBarVisibility): system UI visibility flags; the
// app passes the light status and navigation bar flags as raw numbers.
using System;

namespace Android.Views
{
    [Flags]
    public enum StatusBarVisibility
    {
        Visible = 0,
    }
}
