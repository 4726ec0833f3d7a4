// Stand-in for Xamarin.Forms.Platform.Android (the Android system resources): none.
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }
}
