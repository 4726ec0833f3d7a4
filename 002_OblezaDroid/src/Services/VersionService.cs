/*
 * Reads the app's version name from the package manager and finds the logo_notif drawable ID by
 * reflection on the generated Resource.Drawable class.
 */
using Android.Content.PM;
using Obleza.Contracts.Interfaces.Services;
using System;

[assembly: Xamarin.Forms.Dependency(typeof(Obleza.Droid.Services.VersionService))]
namespace Obleza.Droid.Services
{
    class VersionService : IVersionService
    {
        public string Version
        {
            get
            {
                var context = global::Android.App.Application.Context;
                PackageInfo pInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
                var version = pInfo.VersionName;

                return version;
            }
        }

        public int IconId
        {
            get
            {
                // GetField returns null when no logo_notif field exists, and the GetValue call
                // would then throw a NullReferenceException.
                int drawableId = (int)typeof(Resource.Drawable)
                    .GetField("logo_notif")
                    .GetValue(null);

                return drawableId;
            }
        }
    }
}
