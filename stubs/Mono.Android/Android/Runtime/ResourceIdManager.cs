// Stand-in for Mono.Android (Android.Runtime.ResourceIdManager): resource ids are the constants
// compiled into Resource.designer, so there is nothing to update.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
