/*
 * Reports whether the app is running on the Android platform.
 */
using Xamarin.Forms;

namespace Obleza.Services
{
    public static class OsService
    {
        public static bool IsAndroid => Device.RuntimePlatform == Device.Android;
    }
}
