// Stand-in for Google Mobile Ads (Android.Gms.Ads.Interstitial.InterstitialAd): no ad server is
// reached, so a load is written to the log and reported as failed; nothing is ever shown.
using Android.App;
using Android.Content;
using Serilog;

namespace Android.Gms.Ads.Interstitial
{
    public class InterstitialAd
    {
        InterstitialAd()
        {
        }

        public static void Load(Context context, string adUnitId, AdRequest request, InterstitialCallback callback)
        {
            Log.Information("Ads: interstitial requested for ad unit {AdUnitId}; no ad is served", adUnitId);
            callback?.OnAdFailedToLoad(new LoadAdError(3, "No fill: ads are not served here"));
        }

        public void Show(Activity activity)
        {
            Log.Information("Ads: interstitial Show, nothing is shown");
        }
    }
}
