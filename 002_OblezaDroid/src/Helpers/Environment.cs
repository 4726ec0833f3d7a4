/*
 * Colors the Android status and navigation bars with one color and, from API 23, chooses light or
 * dark bar icons; it is registered as the Xamarin.Forms dependency for IEnvironment.
 */
using Android.OS;
using Android.Views;
using Obleza.Contracts.Interfaces.Helpers;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.Dependency(typeof(Obleza.Droid.Helpers.Environment))]
namespace Obleza.Droid.Helpers
{
    public class Environment : IEnvironment
    {
        public void SetStatusBarColor(Color color, bool darkStatusBarTint)
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                return; // StatusBar color setting is only supported in Android 5 (Lollipop) and later.
            }

            var window = Xamarin.Essentials.Platform.CurrentActivity.Window;

            // The window only paints bar colors after it takes over drawing the system bar
            // backgrounds and translucent status is cleared.
            window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            window.ClearFlags(WindowManagerFlags.TranslucentStatus);
            window.SetStatusBarColor(color.ToAndroid());
            window.SetNavigationBarColor(color.ToAndroid());

            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                var systemUiFlagLightStatusBar = (StatusBarVisibility)8192;
                var systemUiFlagLightNavigationBar = (StatusBarVisibility)16;

                // This assignment replaces every visibility flag. True clears them all, which
                // leaves light icons. False sets only the two light-bar flags, which turn the
                // icons dark.
                window.DecorView.SystemUiVisibility = darkStatusBarTint
                        ? 0
                        : systemUiFlagLightStatusBar | systemUiFlagLightNavigationBar;
            }

        }
    }
}
