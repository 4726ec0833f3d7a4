/*
 * Checks the paid packs, the ad interstitial, the store review request and the reminder
 * notification job. Test purchases registered with the billing plugin, the plugin's review request
 * counter, the app log and the Shiny notification manager show what happened. Settings such as
 * LaunchCount are set before Start so the launch reads them. Test purchases are cleared in finally
 * blocks, so later tests start with nothing bought.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Obleza.Helpers;
using Obleza.Services;
using Obleza.ViewModels.ItemManagement;
using Obleza.ViewModels.Tabs;
using Plugin.InAppBilling;
using Plugin.StoreReview;
using Shiny;
using Shiny.Jobs;
using Shiny.Notifications;
using Xunit;

namespace Obleza.Tests
{
    public class PacksTests
    {
        /// <summary>
        /// The app log, where showing an ad writes "interstitial requested".
        /// </summary>
        static string Log(AppHarness app) => File.ReadAllText(Path.Combine(app.DataFolder, "logs", "obleza.log"));

        [Fact]
        public async Task J36_APackStaysLockedWhileBillingAnswersUnpaidAndOpensOnceBought()
        {
            await using var app = await new AppHarness().Start();
            var loans = await app.GoTo<LoansViewModel>("LoansPage");

            await AppHarness.Run(loans.PurchaseLoansCommand);
            // With no purchase recorded, buying leaves the pack locked.
            Assert.False(loans.IsLoansPackPurchased);

            try
            {
                // A recorded purchase makes billing report the pack as paid; it is cleared
                // afterwards whatever the outcome.
                CrossInAppBilling.AddTestPurchase("loans_pack");
                await AppHarness.Run(loans.PurchaseLoansCommand);
                Assert.True(loans.IsLoansPackPurchased);
                Assert.True(SettingsService.IsLoansPackPurchased);
            }
            finally
            {
                CrossInAppBilling.ClearTestPurchases();
            }
        }

        [Fact]
        public async Task J37_AnAddShowsAnInterstitialFromTheFifthLaunchUntilAdsAreRemoved()
        {
            var app = new AppHarness();
            // Set before Start, so the launch sees a fifth launch.
            SettingsService.LaunchCount = 5;
            await using var _ = await app.Start();
            var balances = await app.ViewModel<BalancesViewModel>();
            await AppHarness.Run(balances.SkipCommand);

            var accounts = await app.GoTo<AccountsViewModel>("AccountsPage");
            await AppHarness.Run(accounts.AddItemCommand);
            await AppHarness.WaitFor(() => app.CurrentPage is Views.ItemEdition.AccountEditionPage);
            Assert.Contains("interstitial requested", Log(app));

            try
            {
                CrossInAppBilling.AddTestPurchase("remove_ads");
                // Purchases are loaded again so the service learns of remove_ads.
                await GlobalData.InAppPurchaseService.InitInAppPurchasesAsync();
                // Only log text written after this point is searched, so the first interstitial
                // does not count.
                var before = Log(app).Length;
                accounts = await app.GoTo<AccountsViewModel>("//BalancesPage/AccountsPage");
                await AppHarness.Run(accounts.AddItemCommand);
                await AppHarness.WaitFor(() => app.CurrentPage is Views.ItemEdition.AccountEditionPage);
                Assert.DoesNotContain("interstitial requested", Log(app).Substring(before));
            }
            finally
            {
                CrossInAppBilling.ClearTestPurchases();
            }
        }

        [Fact]
        public async Task J38_TheStoreReviewIsAskedOnTheTenthLaunchOnce()
        {
            // The counter is read first because it carries over between tests.
            var asked = CrossStoreReview.RequestCount;
            var app = new AppHarness();
            SettingsService.LaunchCount = 10;
            await using (await app.Start())
            {
                Assert.Equal(asked + 1, CrossStoreReview.RequestCount);
                Assert.True(SettingsService.IsReviewRequested);
            }

            // A later launch on the same data folder, where the review already counts as
            // requested, must not ask again.
            SettingsService.LaunchCount = 20;
            await using (await new AppHarness(app.DataFolder).Start())
            {
                Assert.Equal(asked + 1, CrossStoreReview.RequestCount);
            }
        }

        [Fact]
        public async Task J39_TheJobRemindsToRegisterDataAfterTwoToSevenDaysAway()
        {
            await using var app = await new AppHarness().Start();
            // Three days since the last login and two since the last notification put the job
            // inside its sending window.
            SettingsService.LastLogin = DateTime.Now.AddDays(-3);
            SettingsService.LastNotificationSent = DateTime.Now.AddDays(-2);
            var notifications = (AndroidNotificationManager<Notification>)ShinyHost.Resolve<INotificationManager>();
            var sent = notifications.Sent.Count;

            // The job manager the app registered the job with runs it; here every 50 ms.
            App.ScheduleService.Register(new JobInfo(typeof(Jobs.ReminderNotificationJob), nameof(Jobs.ReminderNotificationJob), TimeSpan.FromMilliseconds(50)));
            // The test expects a notification only when the hour is 11 through 20.
            var due = DateTime.Now.Hour > 10 && DateTime.Now.Hour < 21;
            // Outside those hours the job stays silent over several runs.
            await (due ? AppHarness.WaitFor(() => notifications.Sent.Count > sent) : Task.Delay(500));
            Assert.Equal(due ? sent + 1 : sent, notifications.Sent.Count);
            if (due)
            {
                Assert.Equal(Resources.AppResources.RegisterDataReminderTitleString, notifications.Sent.Last().Title);
            }
        }
    }
}
