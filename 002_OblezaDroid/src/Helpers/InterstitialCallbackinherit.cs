/*
 * Load callback for interstitial ads. A loaded ad is stored on MainActivity, shown at once over
 * MainActivity.instance, and logged to App Center as an "Ad Shown" event. Load failures only reach
 * the base handler.
 */
using Android.Widget;
using Android.Gms.Ads.Interstitial;
using Android.Gms.Ads;
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;

namespace Obleza.Droid.Helpers
{
    public class InterstitialCallbackinherit : InterstitialCallback
    {
        public override void OnAdLoaded(InterstitialAd interstitialAd)
        {

            MainActivity.interstitialAd = interstitialAd;

            interstitialAd.Show(MainActivity.instance);
            base.OnAdLoaded(interstitialAd);

            string eventName = "Ad Shown";
            var properties = new Dictionary<string, string>() { { "Ads", "" } };
            Analytics.TrackEvent(eventName, properties);
        }

        public override void OnAdFailedToLoad(LoadAdError p0)
        {
            base.OnAdFailedToLoad(p0);
        }
    }
}
