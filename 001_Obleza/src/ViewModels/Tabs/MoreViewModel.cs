/*
 * The view model for the "More" tab shows the app version, the signed-in account and the in-app
 * purchase list, and offers commands for navigation, backup, restore, erase, purchases, mail and
 * web links. Initialize reads these values from shared GlobalData state. While the account is
 * still loading, it instead subscribes to a "LoggedAccount" message, and Finalize removes that
 * subscription. Backup, restore and erase set IsBusy around their work and send any exception to
 * the log. Restore and erase then run ReloadDataAsync, which reopens both databases, refreshes
 * GlobalData and broadcasts "DataUpdated". The purchase commands copy the service's refreshed
 * items into GlobalData and into the bound list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces.Services;
using Obleza.Contracts.Messages;
using Obleza.Helpers;
using Obleza.Resources;
using Obleza.Services;
using Obleza.ViewModels.Base;
using Serilog;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obleza.ViewModels.Tabs
{
    public class MoreViewModel : ViewModelBase
    {
        /// <summary>
        /// The only recipient of the mail that DoMailTo composes.
        /// </summary>
        private const string ContactAddress = "contact@valrilin.com";
        /// <summary>
        /// These three pages open in the system browser through the three parameterless
        /// Browser.OpenAsync commands below.
        /// </summary>
        private const string WebsiteUrl = "https://www.valrilin.com";
        private const string FacebookUrl = "https://www.facebook.com/valrilin";
        private const string InstagramUrl = "https://www.instagram.com/valrilin";

        private string _version;
        private bool _isLoadingAccount;
        private string _loggedAccount;
        /// <summary>
        /// After Initialize or a purchase refresh, this holds the same collection object as
        /// GlobalData.InAppPurchases.
        /// </summary>
        private IEnumerable<InAppItemPurchase> _inAppPurchases;

        /// <summary>
        /// Each command is created on its first read through ??= and then cached, so every binding
        /// gets the same instance.
        /// </summary>
        private ICommand _navigateToManagementCommand;
        private ICommand _navigateToOverdueCommand;
        private ICommand _navigateToReportsCommand;
        private ICommand _navigateToImportCommand;
        private ICommand _navigateToExportCommand;
        private ICommand _navigateToSettingsCommand;
        private ICommand _createBackupCommand;
        private ICommand _restoreBackupCommand;
        private ICommand _eraseAllDataCommand;
        private ICommand _restorePurchasesCommand;
        private ICommand _purchaseCommand;
        private ICommand _mailToCommand;
        private ICommand _navigateToValrilinCommand;
        private ICommand _navigateToFacebookCommand;
        private ICommand _navigateToInstagramCommand;

        protected override string PageName => "More";

        public string Version
        {
            get => _version;
            set => SetProperty(ref _version, value);
        }

        /// <summary>
        /// This is true from Initialize until OnLoggedAccountMessage arrives, and false when the
        /// account was already known.
        /// </summary>
        public bool IsLoadingAccount
        {
            get => _isLoadingAccount;
            set => SetProperty(ref _isLoadingAccount, value);
        }

        public string LoggedAccount
        {
            get => _loggedAccount;
            set => SetProperty(ref _loggedAccount, value);
        }

        public IEnumerable<InAppItemPurchase> InAppPurchases
        {
            get => _inAppPurchases;
            set => SetProperty(ref _inAppPurchases, value);
        }

        /// <summary>
        /// This command takes the ManagementPage as its parameter and passes it to the static
        /// navigation method of BalancesViewModel, so both tabs share that navigation code.
        /// </summary>
        public ICommand NavigateToManagementCommand => _navigateToManagementCommand ??= new AsyncCommand<ManagementPage>(BalancesViewModel.DoNavigateToManagement);
        /// <summary>
        /// These strings are Shell route names, and GoToAsync only resolves them if they are
        /// registered routes.
        /// </summary>
        public ICommand NavigateToOverdueCommand => _navigateToOverdueCommand ??= new AsyncCommand(() => Shell.Current.GoToAsync("OverduePage"));
        public ICommand NavigateToReportsCommand => _navigateToReportsCommand ??= new AsyncCommand(() => Shell.Current.GoToAsync("ReportsPage"));
        public ICommand NavigateToImportCommand => _navigateToImportCommand ??= new AsyncCommand(() => Shell.Current.GoToAsync("ImportDataPage"));
        public ICommand NavigateToExportCommand => _navigateToExportCommand ??= new AsyncCommand(() => Shell.Current.GoToAsync("ExportDataPage"));
        public ICommand NavigateToSettingsCommand => _navigateToSettingsCommand ??= new AsyncCommand(() => Shell.Current.GoToAsync("SettingsPage"));
        public ICommand CreateBackupCommand => _createBackupCommand ??= new AsyncCommand(DoCreateBackup);
        public ICommand RestoreBackupCommand => _restoreBackupCommand ??= new AsyncCommand(DoRestoreBackup);
        public ICommand EraseAllDataCommand => _eraseAllDataCommand ??= new AsyncCommand(DoEraseAllData);
        public ICommand RestorePurchasesCommand => _restorePurchasesCommand ??= new AsyncCommand(DoRestorePurchases);
        /// <summary>
        /// The parameter is the InAppItemPurchase that the view passes in, and DoPurchase reads its
        /// Product.ProductId.
        /// </summary>
        public ICommand PurchaseCommand => _purchaseCommand ??= new AsyncCommand<InAppItemPurchase>(DoPurchase);
        public ICommand MailToCommand => _mailToCommand ??= new AsyncCommand(DoMailTo);
        public ICommand NavigateToValrilinCommand => _navigateToValrilinCommand ??= new AsyncCommand(() => Browser.OpenAsync(WebsiteUrl));
        public ICommand NavigateToFacebookCommand => _navigateToFacebookCommand ??= new AsyncCommand(() => Browser.OpenAsync(FacebookUrl));
        public ICommand NavigateToInstagramCommand => _navigateToInstagramCommand ??= new AsyncCommand(() => Browser.OpenAsync(InstagramUrl));

        public override async Task Initialize()
        {
            await base.Initialize();

            // If no IVersionService is registered, Version stays null, and the mail subject then
            // has no version after the name.
            Version = DependencyService.Get<IVersionService>()?.Version;
            // This shows the purchases already loaded into GlobalData and does not query the store
            // again.
            InAppPurchases = GlobalData.InAppPurchases;

            // While the signed-in account is still loading, the result arrives by message.
            if (GlobalData.IsLoadingLoggedAccount)
            {
                IsLoadingAccount = true;
                // OnLoggedAccountMessage both stores the account and clears the loading flag.
                MessagingCenter.Subscribe<OneDriveConnectionService, LoggedAccountMessage>(this, "LoggedAccount", OnLoggedAccountMessage);
            }
            else
            {
                IsLoadingAccount = false;
                // Loading is already done, so the account is read directly from the service and no
                // subscription is needed.
                LoggedAccount = GlobalData.OneDriveService.LoggedAccount;
            }
        }

        public override async Task Finalize()
        {
            await base.Finalize();

            // This stops the LoggedAccount callbacks set up in Initialize, so a finalized page no
            // longer updates its properties.
            MessagingCenter.Unsubscribe<OneDriveConnectionService, LoggedAccountMessage>(this, "LoggedAccount");
        }

        private void OnLoggedAccountMessage(OneDriveConnectionService sender, LoggedAccountMessage message)
        {
            LoggedAccount = message.Account;
            IsLoadingAccount = false;
        }

        /// <summary>
        /// The backup file is named after the local time, formatted as yyyyMMdd_HHmmss. Success is
        /// reported as a notification holding the returned path. A failure is only logged, and the
        /// user sees no notification.
        /// </summary>
        private async Task DoCreateBackup()
        {
            IsBusy = true;
            // The short delay yields to the UI loop before the work starts, so the IsBusy change
            // can be drawn first.
            await Task.Delay(20);

            try
            {
                var fileName = $"obleza_backup_{DateTime.Now:yyyyMMdd_HHmmss}.zip";
                var path = await DependencyService.Get<IStorageService>().CreateDatabaseBackupAsync(fileName);

                // The backup closes both databases; they are opened again for the screens that
                // read them without opening them first.
                await GlobalData.DatabaseService.Init();
                await GlobalData.ImageDatabaseService.Init();

                await GlobalData.NotificationManager.Send(AppResources.CreateBackupString, string.Format("{0} -> {1}", AppResources.ActionCompletedString, path));
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Cancelling the file pick makes the service return null, so nothing is reloaded and
        /// nothing is reported.
        /// </summary>
        private async Task DoRestoreBackup()
        {
            IsBusy = true;
            await Task.Delay(20);

            try
            {
                // Null when the pick is cancelled, empty when the file could not be restored.
                var path = await DependencyService.Get<IStorageService>().RestoreDatabaseBackupAsync();

                if (path != null)
                {
                    // The data is reloaded before the notification, even when the path is empty.
                    // The screens therefore reflect whatever the databases now hold.
                    await ReloadDataAsync();

                    // An empty path produces the text "Error". Any other path produces
                    // "<completed> -> <path>".
                    var message = string.IsNullOrEmpty(path) ? "Error" : string.Format("{0} -> {1}", AppResources.ActionCompletedString, path);
                    await GlobalData.NotificationManager.Send(AppResources.RestoreBackupString, message);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task DoEraseAllData()
        {
            // If the user answers No, the method returns before IsBusy changes or any data is
            // touched.
            var confirmed = await Application.Current.MainPage.DisplayAlert(AppResources.EraseAllDataString, AppResources.EraseAllDataMessageString, AppResources.YesString, AppResources.NoString);

            if (!confirmed)
                return;

            IsBusy = true;
            await Task.Delay(20);

            try
            {
                // Both databases are emptied first. The reload then brings GlobalData and every
                // listening screen to the empty state.
                await GlobalData.DatabaseService.DeleteAllData();
                await GlobalData.ImageDatabaseService.DeleteAllData();

                await ReloadDataAsync();
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Reloads what the app keeps from the databases, as at start, and tells the screens.
        /// </summary>
        private async Task ReloadDataAsync()
        {
            // Order matters here. Both databases are initialized before they are read, and
            // ActiveAccount is set before the account selector is initialized.
            await GlobalData.DatabaseService.Init();
            await GlobalData.ImageDatabaseService.Init();
            await GlobalData.ImageDatabaseService.PopulateGlobalImages();

            GlobalData.ActiveAccount = await GlobalData.DatabaseService.GetActiveAccount();
            await GlobalData.AccountSelector.Initialize();

            // This only turns the welcome flow on, when no account exists. It never turns it off.
            if (!await GlobalData.DatabaseService.IsAnyAccountCreated())
            {
                GlobalData.IsWelcomeActive = true;
            }

            // The DatabaseService is the sender, so subscribers must listen with that sender type
            // and the "DataUpdated" key.
            MessagingCenter.Send(GlobalData.DatabaseService, "DataUpdated", new DataUpdatedMessage());
        }

        private async Task DoRestorePurchases()
        {
            IsBusy = true;
            await Task.Delay(20);

            await GlobalData.InAppPurchaseService.InitInAppPurchasesAsync();
            // GlobalData is updated first so other screens see the new list, and then the bound
            // property is replaced.
            GlobalData.InAppPurchases = GlobalData.InAppPurchaseService.PurchaseItems;
            InAppPurchases = GlobalData.InAppPurchases;

            IsBusy = false;
        }

        private async Task DoPurchase(InAppItemPurchase item)
        {
            IsBusy = true;
            await Task.Delay(20);

            // Purchases are reloaded only after a successful purchase.
            if (await GlobalData.InAppPurchaseService.PurchaseItemAsync(item.Product.ProductId))
            {
                await GlobalData.InAppPurchaseService.InitInAppPurchasesAsync();
                GlobalData.InAppPurchases = GlobalData.InAppPurchaseService.PurchaseItems;
                InAppPurchases = GlobalData.InAppPurchases;
            }

            IsBusy = false;
        }

        private async Task DoMailTo()
        {
            var message = new EmailMessage
            {
                Subject = $"Obleza {Version}",
                To = new List<string> { ContactAddress }
            };

            // The subject carries the current Version, so replies can be matched to an app
            // version.
            await Email.ComposeAsync(message);
        }
    }
}
