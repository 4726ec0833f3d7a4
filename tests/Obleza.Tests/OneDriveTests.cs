/*
 * Runs the app's OneDrive sign-in, sync, cancel, lock, auto-sync and restore flows against a drive
 * kept as a local folder, so the tests can look at the files each sync leaves there. Several tests
 * start one harness after another on the same drive folder to act as separate installs, each
 * disposed before the next starts. Sync taps the Balances sync button and waits until the view
 * model is no longer busy. Progress is followed through the "Progress" messages SyncService sends
 * on MessagingCenter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Messages;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.Services;
using Obleza.ViewModels.Tabs;
using Obleza.ViewModels.Tools;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Obleza.Tests
{
    public class OneDriveTests
    {
        /// <summary>
        /// A fresh folder for each call, so tests never see each other's drive contents.
        /// </summary>
        static string NewDrive() => Path.Combine(Path.GetTempPath(), "obleza-tests", "drive-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The folder inside the drive where the sync files are expected to appear.
        /// </summary>
        static string DriveFolder(string drive) => Path.Combine(drive, "valrilin", "obleza");

        /// <summary>
        /// The Balances tab's sync button, as the user taps it.
        /// </summary>
        static async Task<BalancesViewModel> Sync(AppHarness app)
        {
            var balances = await app.GoTo<BalancesViewModel>("//BalancesPage");
            await AppHarness.Run(balances.SyncCommand);
            // The command can return before the sync ends, so the wait is on IsBusy clearing.
            await AppHarness.WaitFor(() => !balances.IsBusy);
            return balances;
        }

        static async Task<int> AddAccount(string name)
        {
            // Opening balance of 100 plus an expense category, giving later transactions a
            // category to use.
            var account = new AccountItem { Name = name, InitialBalance = 100 };
            await GlobalData.DatabaseService.AddItemAsync(account);
            await GlobalData.DatabaseService.AddItemAsync(new CategoryItem { Name = "Food", AccountId = account.Id, TransactionType = TransactionType.Expense, IsActive = true });
            return account.Id;
        }

        [Fact]
        public async Task J31_SignInAndOutFromSettingsShowsTheAccountInSettingsAndMore()
        {
            await using var app = await new AppHarness().Start();
            var settings = await app.GoTo<SettingsViewModel>("SettingsPage");

            await AppHarness.Run(settings.LoginCommand);
            Assert.True(settings.IsLoggedIn);
            // The harness sign-in reports the account local@localhost.
            Assert.Equal("local@localhost", settings.LoggedAccount);
            // The More tab shows the same signed-in account.
            Assert.Equal("local@localhost", (await app.GoTo<MoreViewModel>("//MorePage")).LoggedAccount);

            settings = await app.GoTo<SettingsViewModel>("SettingsPage");
            await AppHarness.Run(settings.LogoutCommand);
            Assert.False(settings.IsLoggedIn);
            Assert.Equal(AppResources.NotConnectedString, settings.LoggedAccount);
        }

        [Fact]
        public async Task J32_TwoInstallsSharingADriveSeeEachOthersDataAfterASyncEach()
        {
            var drive = NewDrive();
            string folderA;
            await using (var a = await new AppHarness(drive: drive).Start())
            {
                // Kept so install A can be reopened later with its own data and the same drive.
                folderA = a.DataFolder;
                var accountId = await AddAccount("From A");
                await GlobalData.DatabaseService.AddItemAsync(new RecurringItem { RecurringType = RecurringType.Loan, AccountId = accountId, LoanName = "Car", LoanAmount = 900, NumberOfPayments = 9, Frequency = BillFrequency.Monthly, InitialDate = DateTime.Today });
                // An account image, so the second install can be checked for receiving images as
                // well.
                await GlobalData.ImageDatabaseService.AddItemAsync(new ImageItem { ImageIndex = 100, IsAccountImage = true, ImageData = new byte[] { 1, 2 }, ImageFormat = "png" });
                var progress = new List<SyncStatus>();
                MessagingCenter.Subscribe<SyncService, SyncStatusMessage>(this, "Progress", (s, m) => progress.Add(m.Status));

                var balances = await Sync(a);

                Assert.Contains(SyncStatus.Started, progress);
                Assert.Equal(SyncStatus.Completed, progress.Last());
                Assert.False(balances.IsSyncing);
                // A completed sync leaves oblezasync.zip in the drive folder.
                Assert.True(File.Exists(Path.Combine(DriveFolder(drive), "oblezasync.zip")));
            }

            await using (var b = await new AppHarness(drive: drive).Start())
            {
                var balances = await Sync(b);
                // The account list fills after the sync, so the check waits for A's account
                // instead of reading it at once.
                await AppHarness.WaitFor(() => balances.AccountGroups?.SelectMany(g => g).Any(x => x.Name == "From A") == true);
                Assert.Single(await GlobalData.ImageDatabaseService.GetAccountImages());

                var category = await GlobalData.DatabaseService.DB.Table<CategoryItem>().FirstAsync();
                await GlobalData.DatabaseService.AddItemAsync(new TransactionItem { CategoryId = category.Id, Amount = 7, Date = DateTime.Today, Remarks = "From B" });
                // The loan is renamed here, as its form saves it.
                var loan = await GlobalData.DatabaseService.DB.Table<RecurringItem>().FirstAsync();
                loan.LoanName = "Van";
                // Clearing IsSynced marks the loan as changed, so the next sync uploads the new
                // name.
                loan.IsSynced = false;
                await GlobalData.DatabaseService.UpdateItemAsync(loan);
                await Sync(b);
            }

            // Reopens install A on its first data folder, so only the sync can bring B's changes
            // in.
            await using (var a = await new AppHarness(folderA, drive).Start())
            {
                await Sync(a);
                var transactions = await GlobalData.DatabaseService.DB.Table<TransactionItem>().ToListAsync();
                Assert.Equal("From B", transactions.Single().Remarks);
                // Only loans not marked deleted are compared, and exactly one must carry B's new
                // name.
                var loans = await GlobalData.DatabaseService.DB.Table<RecurringItem>().Where(r => !r.IsDeleted).ToListAsync();
                Assert.Equal("Van", loans.Single().LoanName);
            }
        }

        [Fact]
        public async Task J32_ASyncIsCancelledWhileItRunsAndWaitsWhileAnotherDeviceSyncs()
        {
            await using var app = await new AppHarness().Start();
            await AddAccount("Mine");
            var balances = await app.GoTo<BalancesViewModel>("//BalancesPage");
            var progress = new List<SyncStatus>();
            MessagingCenter.Subscribe<SyncService, SyncStatusMessage>(this, "Progress", (s, m) =>
            {
                progress.Add(m.Status);
                // Cancels from inside the progress handler, so the cancellation lands while the
                // sync is still running.
                if (m.Status == SyncStatus.SyncingAccounts)
                {
                    balances.CancelSyncCommand.Execute(null);
                }
            });

            await Sync(app);
            Assert.Equal(SyncStatus.Canceled, progress.Last());

            // Another device left its lock file a moment ago.
            var drive = Environment.GetEnvironmentVariable("OBLEZA_ONEDRIVE_DIR");
            // A fresh lock file left by another device makes the next sync stop with an alert
            // instead of running.
            File.WriteAllText(Path.Combine(DriveFolder(drive), "syncing.txt"), "other");
            await Sync(app);

            Assert.Equal(AppResources.SyncInProgressString, NoRendererPlatform.Alerts.Last().Message);
            Assert.Equal(SyncStatus.SyncInProgressInOtherDevice, progress.Last());
        }

        [Fact]
        public async Task J32_AutoSyncRunsByItselfEveryFifteenSeconds()
        {
            await using var app = await new AppHarness().Start();
            var settings = await app.GoTo<SettingsViewModel>("SettingsPage");
            await AppHarness.Run(settings.LoginCommand);
            await AddAccount("Auto");

            // Turning auto-sync on starts the timed syncs. The check waits up to 40 seconds for
            // LastDataSyncID.txt to appear and for no sync to be running.
            settings.IsAutoSyncEnabled = true;

            var drive = Environment.GetEnvironmentVariable("OBLEZA_ONEDRIVE_DIR");
            await AppHarness.WaitFor(() => File.Exists(Path.Combine(DriveFolder(drive), "LastDataSyncID.txt")) && !GlobalData.IsSyncing, 40000);
            // After an automatic sync the account is marked as synced.
            Assert.True((await GlobalData.DatabaseService.GetAccounts(false)).Single().IsSynced);
        }

        [Fact]
        public async Task J33_RestoreOneDriveReplacesTheDriveCopyWithThisDevicesData()
        {
            var drive = NewDrive();
            await using (var a = await new AppHarness(drive: drive).Start())
            {
                await AddAccount("Old copy");
                // The first install uploads "Old copy" to the drive.
                await Sync(a);
            }
            await using (var b = await new AppHarness(drive: drive).Start())
            {
                await AddAccount("This device");
                var settings = await b.GoTo<SettingsViewModel>("SettingsPage");
                await AppHarness.Run(settings.LoginCommand);
                // Yes to the restore confirmation.
                b.AnswerAlerts(true);

                await AppHarness.Run(settings.RestoreOneDriveDataCommand);
                // The confirmation says that the OneDrive copy is the one replaced.
                var confirm = NoRendererPlatform.Alerts.Last();
                Assert.Equal("Restore OneDrive from this device", confirm.Title);
                Assert.StartsWith("The copy saved in OneDrive will be replaced with the data on this device.", confirm.Message);

                // The restore keeps the earlier drive copy as an oblezasync_bck_ backup file.
                Assert.Contains(Directory.GetFiles(DriveFolder(drive)), f => Path.GetFileName(f).StartsWith("oblezasync_bck_"));
            }
            await using (var c = await new AppHarness(drive: drive).Start())
            {
                await Sync(c);
                // A third install that syncs receives only this device's account, so the old copy
                // was replaced.
                Assert.Equal(new[] { "This device" }, (await GlobalData.DatabaseService.GetAccounts(false)).Select(x => x.Name));
            }
        }
    }
}
