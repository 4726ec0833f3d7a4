// Stand-in for Mono.Android (Android.OS.Environment): the device's emulated shared storage, kept
// in a "sdcard" folder under the app's data folder (read afresh at each call).
using System.IO;

namespace Android.OS
{
    public static class Environment
    {
        public static string DirectoryDocuments
        {
            get { return "Documents"; }
        }

        public static bool IsExternalStorageEmulated
        {
            get { return true; }
        }

        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var data = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData, System.Environment.SpecialFolderOption.DoNotVerify);
                var path = Path.Combine(data, "sdcard");
                Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }
    }
}
