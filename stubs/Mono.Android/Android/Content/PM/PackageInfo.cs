// Stand-in for Mono.Android (Android.Content.PM.PackageInfo): name and version of a package.
namespace Android.Content.PM
{
    public class PackageInfo
    {
        public string PackageName { get; set; }

        public string VersionName { get; set; }
    }
}
