// Stand-in for Mono.Android (Android.Content.PM.PackageManager): the package info of the running
// app; its version name is the head assembly's version (the head's <Version>).
using System.Reflection;

namespace Android.Content.PM
{
    public class PackageManager
    {
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            var assembly = App.Application.HeadAssembly ?? Assembly.GetEntryAssembly();
            var version = assembly?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
                ?? assembly?.GetName().Version?.ToString() ?? "";
            var plus = version.IndexOf('+');
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = plus < 0 ? version : version.Substring(0, plus),
            };
        }
    }
}
