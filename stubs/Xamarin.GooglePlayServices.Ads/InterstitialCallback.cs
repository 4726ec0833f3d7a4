// Stand-in for Google Mobile Ads (Android.Gms.Ads.Interstitial.InterstitialCallback): what the app
// is told when an interstitial load ends.
namespace Android.Gms.Ads.Interstitial
{
    public class InterstitialCallback
    {
        public virtual void OnAdLoaded(InterstitialAd interstitialAd)
        {
        }

        public virtual void OnAdFailedToLoad(LoadAdError error)
        {
        }
    }
}
