/*
 * Base view model shared by pages. It holds busy and loading flags, add-on pack purchase flags,
 * platform flags, iOS safe-area margins, and commands for sync, theme, back navigation and pack
 * purchases. Initialize and Finalize work as a pair: Initialize refreshes pack flags and
 * subscribes to sync progress, OneDrive login and (on iOS) display-change notifications, and
 * Finalize removes those subscriptions. Sync state is the shared GlobalData.IsSyncing flag,
 * written by DoSync and by progress messages, so CanSync on every instance reads the same value. A
 * Completed message reloads the active account and images when needed and broadcasts DataUpdated.
 */
using Obleza.Contracts;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Obleza.Contracts.Interfaces.Helpers;
using Obleza.Contracts.Interfaces.Services;
using Obleza.Contracts.Messages;
using Obleza.Helpers;
using Obleza.Resources;
using Obleza.Services;
using Microsoft.AppCenter.Analytics;
using Serilog;
using Shiny.Notifications;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obleza.ViewModels.Base
{
    public class ViewModelBase : ObservableObject, IInitializableViewModel
    {
        bool _isBusy;
        string _busyText;
        bool _isDataLoaded;
        /// <summary>
        /// The platform is read once at construction and compared with the Xamarin.Forms platform
        /// names "UWP" and "iOS".
        /// </summary>
        bool _isWindows = Device.RuntimePlatform == "UWP";
        bool _isIOs = Device.RuntimePlatform == "iOS";
        Thickness _gridMargin;
        bool _isWide;
        /// <summary>
        /// Set by an ImagesFound progress message and read when Completed arrives to decide whether
        /// global images are repopulated. Nothing in this class sets it back to false.
        /// </summary>
        bool _newImagesFound;

        string _syncStatusText;
        private ICommand _syncCommand;
        private ICommand _cancelSyncCommand;
        private ICommand _goBackCommand;
        private ICommand _toggleThemeCommand;
        private ICommand _purchaseBudgetsCommand;
        private ICommand _purchaseLoansCommand;
        private ICommand _purchaseCustomImagesCommand;

        /// <summary>
        /// Overridable inputs to UpdateGridMargin: ConsiderNavBar feeds the top inset and
        /// BottomMargin the bottom one. By default they are false and null.
        /// </summary>
        public virtual bool ConsiderNavBar { get; }

        public virtual double? BottomMargin { get; }

        private bool _isBudgetsPackPurchased;
        private bool _isCategoryPack1Purchased;
        private bool _isLoansPackPurchased;
        private bool _isCustomImagesPackPurchased;
        private string _packPrice;

        /// <summary>
        /// Gets or sets PackPrice.
        /// </summary>
        public string PackPrice
        {
            get { return _packPrice; }
            set { SetProperty(ref _packPrice, value); }
        }

        /// <summary>
        /// Gets or sets IsBudgetsPackPurchased.
        /// </summary>
        public bool IsBudgetsPackPurchased
        {
            get { return _isBudgetsPackPurchased; }
            set { SetProperty(ref _isBudgetsPackPurchased, value); }
        }

        /// <summary>
        /// Gets or sets IsCategoryPack1Purchased.
        /// </summary>
        public bool IsCategoryPack1Purchased
        {
            get { return _isCategoryPack1Purchased; }
            set { SetProperty(ref _isCategoryPack1Purchased, value); }
        }

        /// <summary>
        /// Gets or sets IsLoansPackPurchased.
        /// </summary>
        public bool IsLoansPackPurchased
        {
            get { return _isLoansPackPurchased; }
            set { SetProperty(ref _isLoansPackPurchased, value); }
        }

        /// <summary>
        /// Gets or sets IsCustomImagesPackPurchased.
        /// </summary>
        public bool IsCustomImagesPackPurchased
        {
            get { return _isCustomImagesPackPurchased; }
            set { SetProperty(ref _isCustomImagesPackPurchased, value); }
        }

        /// <summary>
        /// Commands are created lazily on first access and then cached, so the casts to
        /// AsyncCommand before RaiseCanExecuteChanged reach the same instance that bindings hold.
        /// allowsMultipleExecutions false blocks overlapping runs of DoSync on this command, in
        /// addition to CanSync.
        /// </summary>
        public ICommand SyncCommand => _syncCommand ?? (_syncCommand = new AsyncCommand(DoSync, CanSync, allowsMultipleExecutions: false));

        public ICommand CancelSyncCommand => _cancelSyncCommand ?? (_cancelSyncCommand = new Command(DoCancelSync));

        public ICommand GoBackCommand => _goBackCommand ?? (_goBackCommand = new AsyncCommand(DoGoBack));

        public ICommand ToggleThemeCommand => _toggleThemeCommand ?? (_toggleThemeCommand = new Command(DoToggleTheme));

        public ICommand PurchaseBudgetsCommand => _purchaseBudgetsCommand ?? (_purchaseBudgetsCommand = new AsyncCommand(DoPurchaseBudgets));
        public ICommand PurchaseLoansCommand => _purchaseLoansCommand ?? (_purchaseLoansCommand = new AsyncCommand(DoPurchaseLoans));
        public ICommand PurchaseCustomImagesCommand => _purchaseCustomImagesCommand ?? (_purchaseCustomImagesCommand = new AsyncCommand(DoPurchaseCustomImages));

        /// <summary>
        /// Only this purchase toggles IsBusy. The 20 ms delay yields before the purchase call so
        /// the busy state bound to IsBusy can be shown. After a successful purchase, purchases are
        /// re-initialized and the flag is re-read from SettingsService rather than set to true
        /// directly.
        /// </summary>
        private async System.Threading.Tasks.Task DoPurchaseBudgets()
        {
            IsBusy = true;

            await System.Threading.Tasks.Task.Delay(20);

            if (await GlobalData.InAppPurchaseService.PurchaseBudgetsPackAsync())
            {
                await GlobalData.InAppPurchaseService.InitInAppPurchasesAsync();
                IsBudgetsPackPurchased = SettingsService.IsBudgetsPackPurchased;
            }

            IsBusy = false;
        }

        /// <summary>
        /// Same flow as the budgets purchase, without busy state; nothing changes if the purchase
        /// returns false.
        /// </summary>
        private async System.Threading.Tasks.Task DoPurchaseLoans()
        {
            if (await GlobalData.InAppPurchaseService.PurchaseLoansPackAsync())
            {
                await GlobalData.InAppPurchaseService.InitInAppPurchasesAsync();
                IsLoansPackPurchased = SettingsService.IsLoansPackPurchased;
            }
        }

        public async System.Threading.Tasks.Task DoPurchaseCustomImages()
        {
            if (await GlobalData.InAppPurchaseService.PurchaseCustomImagesPackAsync())
            {
                await GlobalData.InAppPurchaseService.InitInAppPurchasesAsync();
                IsCustomImagesPackPurchased = SettingsService.IsCustomImagesPackPurchased;
            }
        }

        private async System.Threading.Tasks.Task DoGoBack()
        {
            // ".." navigates one level up the Shell navigation stack.
            await Shell.Current.GoToAsync("..");
        }

        /// <summary>
        /// The toggle is based on the theme the app currently reports. Dark switches to Light, and
        /// anything else (Light or Unspecified) switches to Dark. The chosen theme is applied and
        /// then stored in SettingsService.
        /// </summary>
        private void DoToggleTheme()
        {
            Theme theme = Theme.Dark;

            if (Application.Current.RequestedTheme == Xamarin.Forms.OSAppTheme.Dark)
            {
                theme = Theme.Light;
            }

            ThemeHelper.SetTheme(theme);
            SettingsService.ThemeOption = theme;
        }

        private void DoCancelSync()
        {
            GlobalData.SyncService.CancelSync();
        }

        public bool IsiOS
        {
            get { return _isIOs; }
        }

        public bool IsWindows
        {
            get { return _isWindows; }
        }

        protected virtual bool ConsiderTabBar
        {
            get { return false; }
        }

        /// <summary>
        /// No backing field: the value comes from GlobalData, so every place that writes the flag
        /// raises "IsSyncing" by hand for bindings to refresh.
        /// </summary>
        public bool IsSyncing
        {
            get { return GlobalData.IsSyncing; }
        }

        /// <summary>
        /// Read straight from SettingsService, so it is refreshed only where "IsFirstSync" is
        /// raised explicitly, after each progress message.
        /// </summary>
        public bool IsFirstSync
        {
            get { return SettingsService.IsFirstSync; }
        }

        public string SyncStatusText
        {
            get { return _syncStatusText; }
            set { SetProperty(ref _syncStatusText, value); }
        }
        protected virtual string PageName { get; }

        public Thickness GridMargin
        {
            get { return _gridMargin; }
            set { SetProperty(ref _gridMargin, value); }
        }

        public bool IsWide
        {
            get { return _isWide; }
            set { SetProperty(ref _isWide, value); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        public string BusyText
        {
            get { return _busyText; }
            set { SetProperty(ref _busyText, value); }
        }

        public bool IsDataLoaded
        {
            get { return _isDataLoaded; }
            set { SetProperty(ref _isDataLoaded, value); }
        }

        /// <summary>
        /// Each call should be matched by Finalize, which removes the display-change handler and
        /// both MessagingCenter subscriptions added here.
        /// </summary>
        public virtual async System.Threading.Tasks.Task Initialize()
        {
            // Pack flags are refreshed from persisted settings every time the page initializes.
            IsBudgetsPackPurchased = SettingsService.IsBudgetsPackPurchased;
            IsCategoryPack1Purchased = SettingsService.IsCategoryPack1Purchased;
            IsLoansPackPurchased = SettingsService.IsLoansPackPurchased;
            IsCustomImagesPackPurchased = SettingsService.IsCustomImagesPackPurchased;

            // Pages that leave PageName null or empty are not reported to App Center analytics.
            if (!string.IsNullOrEmpty(PageName))
            {
                Analytics.TrackEvent("Page Opened", new Dictionary<string, string> { { "Page", PageName } });
            }

            // Safe-area margins are computed only on iOS; elsewhere GridMargin keeps the default
            // zero Thickness.
            if (Device.RuntimePlatform == "iOS")
            {
                DeviceDisplay.MainDisplayInfoChanged += OnMainDisplayInfoChanged;
                UpdateGridMargin();
            }

            MessagingCenter.Subscribe<SyncService, SyncStatusMessage>(this, "Progress", OnSyncStatusMessage);
            MessagingCenter.Subscribe<OneDriveConnectionService, OneDriveLoginMessage>(this, "Status", OnLoginStatusMessage);

            // DoSync sets IsLoginRequested before an interactive sign-in; here the flag is
            // consumed once. It is cleared, OneDrive is re-initialized with force, and the sync
            // continues if the login succeeded. Only on UWP does a failed login trigger a
            // notification from this branch.
            if (GlobalData.IsLoginRequested)
            {
                GlobalData.IsLoginRequested = false;

                await GlobalData.OneDriveService.InitAsync(force: true);

                if (GlobalData.OneDriveService.IsLoggedIn)
                {
                    await PerformSyncAsync();
                }
                else if (Device.RuntimePlatform == "UWP")
                {
                    await GlobalData.NotificationManager.Send(AppResources.SyncString, AppResources.UnableToLoginString);
                }
            }

            // Raised even though IsWide has not changed, so bindings re-read it once
            // initialization finishes.
            OnPropertyChanged("IsWide");
        }

        /// <summary>
        /// Undoes the subscriptions made in Initialize and completes synchronously.
        /// </summary>
        public virtual System.Threading.Tasks.Task Finalize()
        {
            if (Device.RuntimePlatform == "iOS")
            {
                DeviceDisplay.MainDisplayInfoChanged -= OnMainDisplayInfoChanged;
            }

            MessagingCenter.Unsubscribe<SyncService, SyncStatusMessage>(this, "Progress");
            MessagingCenter.Unsubscribe<OneDriveConnectionService, OneDriveLoginMessage>(this, "Status");

            return System.Threading.Tasks.Task.FromResult(true);
        }

        void OnMainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            UpdateGridMargin();
        }

        /// <summary>
        /// async void because MessagingCenter invokes the handler without awaiting it. A null
        /// message is ignored.
        /// </summary>
        private async void OnSyncStatusMessage(SyncService service, SyncStatusMessage message)
        {
            if (message != null)
            {
                switch (message.Status)
                {
                    case SyncStatus.ImagesFound:
                        _newImagesFound = true;
                        break;
                }

                // Statuses not listed here, such as ImagesFound, keep IsSyncing true; the seven
                // terminal statuses listed clear it.
                GlobalData.IsSyncing = message.Status != SyncStatus.Canceled &&
                                       message.Status != SyncStatus.Completed &&
                                       message.Status != SyncStatus.ErrorConnecting &&
                                       message.Status != SyncStatus.GeneralError &&
                                       message.Status != SyncStatus.NoChangesFound &&
                                       message.Status != SyncStatus.NotLoggedIn &&
                                       message.Status != SyncStatus.SyncInProgressInOtherDevice;

                OnPropertyChanged("IsSyncing");
                OnPropertyChanged("IsFirstSync");
                // Example: a Progress of 42 gives "42 %".
                SyncStatusText = $"{message.Progress} %";

                ((AsyncCommand)SyncCommand).RaiseCanExecuteChanged();

                // On completion, if no account was active yet, the one the database now marks
                // active is loaded and the account selector re-initialized. Images are repopulated
                // only if this instance saw ImagesFound, then DataUpdated is sent with
                // DatabaseService as sender.
                if (message.Status == SyncStatus.Completed)
                {
                    if (GlobalData.ActiveAccount == null)
                    {
                        GlobalData.ActiveAccount = await GlobalData.DatabaseService.GetActiveAccount();
                        await GlobalData.AccountSelector.Initialize();
                    }
                    if (_newImagesFound)
                    {
                        await GlobalData.ImageDatabaseService.PopulateGlobalImages();
                    }

                    MessagingCenter.Send<DatabaseService, DataUpdatedMessage>(GlobalData.DatabaseService, "DataUpdated", new DataUpdatedMessage());
                }
            }
        }

        /// <summary>
        /// Only a failed login produces a notification; successful logins are ignored here.
        /// </summary>
        private async void OnLoginStatusMessage(OneDriveConnectionService sender, OneDriveLoginMessage message)
        {
            if (message != null && !message.LoggedIn)
            {
                await GlobalData.NotificationManager.Send(AppResources.SyncString, AppResources.UnableToLoginString);
            }
        }

        /// <summary>
        /// Asks the platform IInsetsService for each edge, building the Thickness as left, top,
        /// right, bottom. If no service is registered, GridMargin is left unchanged. Subclasses
        /// change the result by overriding ConsiderNavBar or BottomMargin.
        /// </summary>
        protected virtual void UpdateGridMargin()
        {
            var safeAreaService = DependencyService.Get<IInsetsService>();

            if (safeAreaService != null)
            {
                double top = safeAreaService.GetSafeAreaTop(ConsiderNavBar);
                double bottom = safeAreaService.GetSafeAreaBottom(BottomMargin);
                double left = safeAreaService.GetSafeAreaLeft();
                double right = safeAreaService.GetSafeAreaRight();

                GridMargin = new Thickness(left, top, right, bottom);
            }
        }

        /// <summary>
        /// Reads the shared flag, so while any sync runs the command reports it cannot execute once
        /// RaiseCanExecuteChanged is called.
        /// </summary>
        private bool CanSync(object arg)
        {
            return !GlobalData.IsSyncing;
        }

        /// <summary>
        /// The guard repeats CanSync because ICommand.Execute can be called without checking
        /// CanExecute. The flag is set before the first await, so a second trigger during the delay
        /// is ignored.
        /// </summary>
        private async System.Threading.Tasks.Task DoSync()
        {
            if (!GlobalData.IsSyncing)
            {
                GlobalData.IsSyncing = true;
                OnPropertyChanged("IsSyncing");
                ((AsyncCommand)SyncCommand).RaiseCanExecuteChanged();

                // Yields briefly so the syncing state can reach the UI before network work starts.
                await System.Threading.Tasks.Task.Delay(20);

                try
                {
                    // Without internet access the user only sees an alert; the finally block still
                    // clears the flag.
                    if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                    {
                        await Application.Current.MainPage.DisplayAlert(AppResources.NotConnectedString, AppResources.NoInternetConnectionString, AppResources.OKString);
                    }
                    else
                    {
                        await GlobalData.OneDriveService.InitAsync();

                        bool shouldSync = false;

                        // IsLoginRequested is set before the interactive sign-in so that a later
                        // Initialize can continue the sync. Here the sync runs only if sign-in has
                        // succeeded once SignInAsync returns.
                        if (!GlobalData.OneDriveService.IsLoggedIn)
                        {
                            GlobalData.IsLoginRequested = true;
                            await GlobalData.OneDriveService.SignInAsync();

                            if (GlobalData.OneDriveService.IsLoggedIn)
                            {
                                shouldSync = true;
                            }
                        }
                        else
                        {
                            shouldSync = true;
                        }

                        if (shouldSync)
                        {
                            await PerformSyncAsync();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged; the user sees nothing for this
                    // failure.
                    Log.Error(ex.Message);
                }
                finally
                {
                    // Cleared on every path, including exceptions, so the sync command becomes
                    // executable again.
                    GlobalData.IsSyncing = false;
                    OnPropertyChanged("IsSyncing");
                    ((AsyncCommand)SyncCommand).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Clears IsLoginRequested first so the Initialize path does not repeat this sync.
        /// SyncService decides whether data or images differ, and the sync runs only in that case;
        /// otherwise the status is NoChangesFound.
        /// </summary>
        private async System.Threading.Tasks.Task PerformSyncAsync()
        {
            GlobalData.IsLoginRequested = false;

            if (GlobalData.OneDriveService != null)
            {
                var info = await GlobalData.SyncService.IsSyncNeeded();

                SyncStatus status = SyncStatus.NotStarted;

                if (info.ShouldSyncData || info.ShouldSyncImage)
                {
                    status = await GlobalData.SyncService.PerformSyncAsync(info);
                }
                else
                {
                    status = SyncStatus.NoChangesFound;
                }

                // Three outcomes are reported: an alert when another device is syncing, and a
                // notification for no changes or for GeneralError. Other statuses produce no
                // message here.
                if (status == SyncStatus.SyncInProgressInOtherDevice)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.SyncString, AppResources.SyncInProgressString, AppResources.OKString);
                }
                else if (status == SyncStatus.NoChangesFound)
                {
                    await GlobalData.NotificationManager.Send(AppResources.SyncString, AppResources.DataUpToDateString);
                }
                else if (status == SyncStatus.GeneralError)
                {
                    await GlobalData.NotificationManager.Send(AppResources.SyncString, "Sync Error");
                }
            }
        }

        /// <summary>
        /// Interstitials are considered only when ad removal is not purchased, the welcome flow is
        /// not active and the app has launched at least five times. Android and iOS or macOS show
        /// one on each such call; UWP uses a persisted counter instead.
        /// </summary>
        public async System.Threading.Tasks.Task ShowAds()
        {
            if (!SettingsService.IsRemoveAdsPurchased && !GlobalData.IsWelcomeActive && SettingsService.LaunchCount > 4)
            {
                string interstitialID = string.Empty;

                var interstitialView = DependencyService.Get<IInterstitialView>();

                if (Device.RuntimePlatform == "Android")
                {
                    interstitialID = Constants.androidInterstitial;
                }
                else if (Device.RuntimePlatform == "iOS" || Device.RuntimePlatform == "macOS")
                {
                    interstitialID = Constants.IOSInterstitial;
                }
                else if (Device.RuntimePlatform == "UWP")
                {
                    // The counter is checked before it is incremented. From 0, calls see 0, 1, 2,
                    // 3 and show at 3, then at 6, 9 and so on up to 99. When it passes 100 it
                    // returns to 0, and the cycle restarts.
                    if (SettingsService.AdsCounter != 0 && SettingsService.AdsCounter % 3 == 0)
                    {
                        interstitialID = Constants.UWPInterstitialID;
                    }

                    SettingsService.AdsCounter += 1;

                    if (SettingsService.AdsCounter > 100)
                    {
                        SettingsService.AdsCounter = 0;
                    }
                }

                // An empty ID, as on UWP calls between shows or on other platforms, means no ad is
                // shown.
                if (!string.IsNullOrEmpty(interstitialID))
                {
                    await interstitialView.Show(interstitialID);
                }
            }
        }

        /// <summary>
        /// When turning busy on, waits 50 ms so the busy indicator can render before the caller
        /// continues; turning it off returns at once.
        /// </summary>
        public async System.Threading.Tasks.Task DoSetBusy(bool isBusy)
        {
            IsBusy = isBusy;

            if (isBusy)
            {
                await System.Threading.Tasks.Task.Delay(50);
            }
        }
    }
}
