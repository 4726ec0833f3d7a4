// Stand-in for Xamarin.Essentials Connectivity: the device is online.
namespace Xamarin.Essentials
{
    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess
        {
            get { return NetworkAccess.Internet; }
        }
    }
}
