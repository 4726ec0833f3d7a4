// Stand-in for Mono.Android (Android.Content.Context): package name, package manager and the
// app's external files folder, kept under the app's data folder of this machine.
using System.IO;
using Android.Content.PM;

namespace Android.Content
{
    public class Context
    {
        public string PackageName
        {
            get { return App.Application.HeadAssembly?.GetName().Name ?? "app"; }
        }

        public PackageManager PackageManager
        {
            get { return new PackageManager(); }
        }

        public Java.IO.File GetExternalFilesDir(string type)
        {
            var path = Path.Combine(OS.Environment.ExternalStorageDirectory.Path, "Android", "data", PackageName, "files");
            if (!string.IsNullOrEmpty(type))
            {
                path = Path.Combine(path, type);
            }
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }
}
