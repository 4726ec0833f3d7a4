/*
 * This activity is the Android entry point. It stores itself in a static field and initializes
 * Xamarin.Essentials and Forms before creating App. It also registers the notification manager
 * with Shiny and hands the job manager to App.ScheduleService, and it gives this activity to
 * MSAuthService as the window that owns sign-in.
 */
using System;
using Android.App;
using Android.Gms.Ads.Interstitial;
using Android.OS;
using Obleza.Droid.Helpers;
using Obleza.Jobs;
using Obleza.Services;
using Shiny;
using Shiny.Jobs;
using Shiny.Notifications;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Obleza.Droid
{
    [Activity(Label = "Obleza", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        public static MainActivity instance;
        public static InterstitialAd interstitialAd;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            instance = this;

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);

            var jobs = new JobManager();
            ShinyHost.Register<INotificationManager>(new OblezaNotificationManager(null, new AndroidPlatform(), jobs, null));
            // The reminder job is registered under its class name with a 15-minute interval.
            jobs.Register(new JobInfo(typeof(ReminderNotificationJob), nameof(ReminderNotificationJob), TimeSpan.FromMinutes(15)));
            App.ScheduleService = jobs;
            MSAuthService.ParentWindow = this;

            LoadApplication(new App());
        }
    }
}
