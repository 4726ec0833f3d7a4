/*
 * Android IInterstitialView registered with the Xamarin.Forms DependencyService. Show starts
 * loading the unit in Constants.androidInterstitial, and InterstitialCallbackinherit displays the
 * ad when it arrives.
 */
using Android.Gms.Ads;
using Android.Gms.Ads.Interstitial;
using Obleza.Contracts;
using Obleza.Contracts.Interfaces.Helpers;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(Obleza.Droid.Helpers.InterstitialView))]
namespace Obleza.Droid.Helpers
{
    public class InterstitialView : IInterstitialView
    {

        InterstitialAd _ad;

        public InterstitialView()
        {
           
        }
        public void Preload(string adUnit)
        {
     
        }

        public Task Show(string adUnit)
        {
            // The returned task completes before the ad has loaded or shown.
            InterstitialAd.Load(MainActivity.instance, Constants.androidInterstitial, new AdRequest.Builder().Build(), new InterstitialCallbackinherit());
            return Task.CompletedTask;
        }
    }
}
