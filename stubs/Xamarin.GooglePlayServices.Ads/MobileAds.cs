// Stand-in for Google Mobile Ads (Android.Gms.Ads.MobileAds): starting the ads SDK; nothing to
// start, it is written to the log.
using Android.Content;
using Serilog;

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        public static void Initialize(Context context)
        {
            Log.Information("Ads: MobileAds.Initialize (no ads are served)");
        }
    }
}
