/*
 * Holds app-wide state and services in static members and runs the startup sequence.
 * InitializeCore opens the local data and image databases, requests notification access, loads the
 * active account and decides whether the welcome flow is shown. Initialize then does four things:
 * it starts a 15-second auto-sync timer, counts launches for the store review prompt, loads in-app
 * purchases and checks the OneDrive login. Both methods do their work only while IsInitialized is
 * false, and only Initialize sets it. The timer tick, IsSyncing and _processingSync share state so
 * that only one sync runs at a time. Results reach views through MessagingCenter messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Plugin.StoreReview;
using Obleza.Contracts.Enums;
using Obleza.Services;
using Obleza.Contracts.Messages;
using Obleza.ViewModels.UserControls;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.CommunityToolkit.Extensions;
using Obleza.ViewModels.DataDisplay;
using Shiny.Notifications;
using Serilog;

namespace Obleza.Helpers
{
    public static class GlobalData
    {
        #region Services

        /// <summary>
        /// Assigned only by InitializeCore, so DatabaseService reads null until that has run.
        /// </summary>
        private static DatabaseService _databaseService;

        public static DatabaseService DatabaseService
        {
            get
            {
                return _databaseService;
            }
        }

        /// <summary>
        /// Like _databaseService, this is set only in InitializeCore.
        /// </summary>
        private static ImageDatabaseService _imageDatabaseService;

        public static ImageDatabaseService ImageDatabaseService
        {
            get
            {
                return _imageDatabaseService;
            }
        }

        private static OneDriveConnectionService oneDriveConnectionService;

        /// <summary>
        /// Created on first read and reused afterwards; SyncService reads this property too, so
        /// either property may be the one that creates it.
        /// </summary>
        public static OneDriveConnectionService OneDriveService
        {
            get
            {
                if (oneDriveConnectionService == null)
                {
                    oneDriveConnectionService = new OneDriveConnectionService();
                }

                return oneDriveConnectionService;
            }
        }

        private static SyncService syncService;

        /// <summary>
        /// Built lazily around OneDriveService, so the first read here also creates the OneDrive
        /// service if it does not exist yet.
        /// </summary>
        public static SyncService SyncService
        {
            get
            {
                if (syncService == null)
                {
                    syncService = new SyncService(OneDriveService);
                }

                return syncService;
            }
        }

        #endregion

        #region Global properties

        /// <summary>
        /// Each read builds a new list, so a caller that changes it affects no other caller; the
        /// same holds for TransactionTypes and FrequencyTypes.
        /// </summary>
        public static IEnumerable<AccountType> AccountTypes
        {
            get
            {
                return new List<AccountType>()
                {
                    AccountType.Bank,
                    AccountType.CreditCard,
                    AccountType.Wallet,
                    AccountType.Savings
                };
            }
        }

        public static IEnumerable<TransactionType> TransactionTypes
        {
            get
            {
                return new List<TransactionType>()
                {
                    TransactionType.Income,
                    TransactionType.Expense,
                    TransactionType.Transfer,
                    TransactionType.Loan,
                    TransactionType.LoanAmortization
                };
            }
        }

        public static IEnumerable<BillFrequency> FrequencyTypes
        {
            get
            {
                return new List<BillFrequency>()
                {
                BillFrequency.Weekly,
                BillFrequency.Fortnightly,
                BillFrequency.Monthly,
                BillFrequency.Bimonthly,
                BillFrequency.Quarterly,
                BillFrequency.Semiannual,
                BillFrequency.Annual,
                BillFrequency.Custom
                };
            }
        }

        /// <summary>
        /// Set by InitializableContentPage.OnAppearing to the page that appeared last; DisplayToast
        /// shows its toasts on this page.
        /// </summary>
        public static InitializableContentPage CurrentPage { get; set; }

        public static AccountSelectorViewModel AccountSelector { get; set; }

        public static CategoryTransactionsItem GroupData { get; set; }

        public static AccountItemViewModel ActiveAccount { get; set; }

        private static INotificationManager _notificationManager;

        public static INotificationManager NotificationManager
        {
            get
            {
                return _notificationManager;
            }
        }

        public static InAppPurchaseService InAppPurchaseService { get; set; }

        public static bool IsInitialized;

        public static bool IsInAppPurchasesInitialized { get; set; }

        public static IEnumerable<InAppItemPurchase> InAppPurchases { get; set; }

        /// <summary>
        /// The setters are internal, so only code in this assembly updates the sync state.
        /// </summary>
        public static SyncStatus SyncStatus { get; internal set; }

        public static bool IsNewDataAvailable { get; internal set; }

        public static bool IsLoadingLoggedAccount { get; set; }

        public static bool IsLoginRequested { get; set; }

        public static Dictionary<int, ImageSource> AccountImages { get; set; }

        public static Dictionary<int, ImageSource> CategoryImages { get; set; }

        public static bool IsWelcomeActive { get; set; }

        public static DateTime SelectedDate { get; set; }

        /// <summary>
        /// True when SelectedDate is on or after the first day of the current month. InitializeCore
        /// sets SelectedDate to that first day, so the flag starts true, and choosing any earlier
        /// month turns it false.
        /// </summary>
        public static bool IsForecastEnabled
        {
            get
            {
                int year = DateTime.Today.Year;
                int month = DateTime.Today.Month;
                return SelectedDate >= new DateTime(year, month, 1);
            }
        }

        #endregion

        public static async Task InitializeCore()
        {
            // The whole setup is skipped once IsInitialized is true; this method never sets the
            // flag itself.
            if (!IsInitialized)
            {
                try
                {
                    AccountSelector = new AccountSelectorViewModel();

                    // Resolved from the Shiny host and kept in _notificationManager, which backs
                    // the read-only NotificationManager property.
                    _notificationManager = Shiny.ShinyHost.Resolve<Shiny.Notifications.INotificationManager>();
                    await _notificationManager.RequestAccess();

                    _databaseService = new DatabaseService(TargetDatabase.Local);
                    _imageDatabaseService = new ImageDatabaseService(TargetDatabase.Local);
                    // Both databases are initialized before images are populated and the active
                    // account is read, because those calls query them.
                    await _databaseService.Init();
                    await _imageDatabaseService.Init();
                    await _imageDatabaseService.PopulateGlobalImages();

                    var now = DateTime.Today;
                    GlobalData.SelectedDate = new DateTime(now.Year, now.Month, 1);
                    GlobalData.ActiveAccount = await GlobalData._databaseService.GetActiveAccount();

                    if (!await DatabaseService.IsAnyAccountCreated())
                    {
                        // IsWelcomeActive is only ever set to true here, when no account exists
                        // yet; nothing in this method resets it.
                        IsWelcomeActive = true;
                    }
                }
                catch (Exception ex)
                {
                    // A failure at any step is logged and every step after it is skipped. For
                    // example, if RequestAccess throws, both database services stay null.
                    Log.Error(ex.Message);
                }
            }
        }

        public static async Task Initialize()
        {
            if (!IsInitialized)
            {
                // Starts the periodic syncronization timer
                Device.StartTimer(TimeSpan.FromSeconds(15), () =>
                {
                    // restart starts as true, and OnSyncTimerTickAsync only ever returns true, so
                    // the callback returns true on every tick and the timer keeps repeating.
                    var restart = true;

                    // The tick work is started on the thread pool and is not awaited, so a slow
                    // sync does not hold up the timer callback; overlapping ticks are blocked
                    // inside OnSyncTimerTickAsync.
                    Task.Factory.StartNew(async () =>
                    {
                        restart = await OnSyncTimerTickAsync();
                    });

                    return restart;
                });

                // Request review if the user has used the app several times, the app must be in a production environment
                var launchCount = SettingsService.LaunchCount;
                // The count is read before the increment below. With a stored count of 10 the
                // prompt shows on this launch and the count then becomes 11. After a successful
                // request, IsReviewRequested keeps the prompt from appearing again; a failed
                // request leaves the flag false, so the prompt is tried again at count 20.
                if (launchCount > 0 && launchCount % 10 == 0 && !SettingsService.IsReviewRequested)
                {
                    try
                    {
                        await CrossStoreReview.Current.RequestReview(false);
                        SettingsService.IsReviewRequested = true;
                        SettingsService.IsRated = true;
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex.Message);
                    }
                }

                SettingsService.LaunchCount++;
                SettingsService.LastLogin = DateTime.Now;

                try
                {
                    // Any failure here is logged and InAppPurchases may stay unset; GetItemPrice
                    // then returns empty strings.
                    InAppPurchaseService = new InAppPurchaseService();
                    await InAppPurchaseService.InitInAppPurchasesAsync();
                    InAppPurchases = InAppPurchaseService.PurchaseItems;
                    var messageArgs = new PurchasesInitializedMessage();
                    // Subscribers to the Purchases message, with InAppPurchaseService as sender,
                    // learn that PurchaseItems has been loaded.
                    MessagingCenter.Send(InAppPurchaseService, "Purchases", messageArgs);
                }
                catch (Exception ex)
                {
                    Log.Error(ex.Message);
                }
                finally
                {
                    // Set even when loading fails, so readers of this flag see loading as finished
                    // either way.
                    IsInAppPurchasesInitialized = true;
                }

                // This call is not awaited. IsInitialized is set on the next line while the
                // OneDrive login check may still be running, and the check's result arrives later
                // as the LoggedAccount message.
                GetLoggedAccount();

                IsInitialized = true;
            }
        }

        /// <summary>
        /// Returns an empty string when the product is not among the loaded purchases, or when none
        /// were loaded. Expects Initialize to have set InAppPurchaseService.
        /// </summary>
        public static string GetItemPrice(Obleza.Contracts.Enums.InAppPurchaseItem item)
        {
            string productId = GlobalData.InAppPurchaseService.GetProductId(item);
            string itemPrice = string.Empty;

            InAppItemPurchase purchase = InAppPurchases?.FirstOrDefault(p => p.Product.ProductId == productId);
            if (purchase != null)
            {
                itemPrice = purchase.Product.LocalizedPrice;
            }

            return itemPrice;
        }

        private static async Task GetLoggedAccount()
        {
            // IsLoadingLoggedAccount stays true from here until the message has been sent, even
            // when InitAsync fails.
            IsLoadingLoggedAccount = true;

            try
            {
                // Check if the user is logged in
                await GlobalData.OneDriveService.InitAsync(false);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }

            // Send message
            var messageArgs = new LoggedAccountMessage()
            {
                IsLoggedIn = GlobalData.OneDriveService.IsLoggedIn,
                Account = GlobalData.OneDriveService.LoggedAccount
            };

            // The message is sent even after a failed InitAsync and carries whatever IsLoggedIn
            // and LoggedAccount values the service holds at that point.
            MessagingCenter.Send(GlobalData.OneDriveService, "LoggedAccount", messageArgs);

            IsLoadingLoggedAccount = false;
        }

        private static bool _isSyncing;

        public static bool IsSyncing
        {
            get { return _isSyncing; }
            set
            {
                // Every assignment sends the syncing message, even when the value has not changed.
                _isSyncing = value;

                SyncService.SendIsSyncingMessage(_isSyncing);
            }
        }

        /// <summary>
        /// _processingSync blocks overlapping ticks while the login check, the sync check and the
        /// sync run; IsSyncing blocks them while a sync runs on the main thread.
        /// </summary>
        private static async Task<bool> OnSyncTimerTickAsync()
        {
            // The tick does nothing when auto-sync is off, when a sync is running, or when an
            // earlier tick is still working.
            if (SettingsService.IsAutoSyncEnabled && !GlobalData.IsSyncing && !_processingSync)
            {
                _processingSync = true;

                try
                {
                    // Refreshes the login state on each tick before deciding whether to sync.
                    await GlobalData.OneDriveService.InitAsync(false);
                    if (GlobalData.OneDriveService.IsLoggedIn)
                    {
                        // The check and the sync run on the main thread and are awaited, so
                        // _processingSync stays set until they end.
                        await Device.InvokeOnMainThreadAsync(async () =>
                        {
                            var syncInfo = await SyncService.IsSyncNeeded();

                            // Only data or image changes reported by IsSyncNeeded start a sync.
                            // IsSyncing is set first so that later ticks skip, and the finally
                            // block clears it even when the sync throws.
                            if (syncInfo.ShouldSyncData || syncInfo.ShouldSyncImage)
                            {
                                GlobalData.IsSyncing = true;

                                try
                                {
                                    await GlobalData.SyncService.PerformSyncAsync(syncInfo);
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex.Message);
                                }
                                finally
                                {
                                    GlobalData.IsSyncing = false;
                                }
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Errors from the login check or from the main-thread call are written to the
                    // console rather than to the Serilog log used elsewhere.
                    Console.WriteLine(ex.Message);
                }
                finally
                {
                    _processingSync = false;
                }
            }

            // Always returns true, whatever happened during the tick.
            return true;
        }

        /// <summary>
        /// Set and cleared only inside OnSyncTimerTickAsync.
        /// </summary>
        private static bool _processingSync;

        public static async Task DisplayToast(string message)
        {
            var toastOptions = new ToastOptions
            {
                BackgroundColor = Color.Red,
                CornerRadius = 8,
                MessageOptions = new MessageOptions
                {
                    Foreground = Color.White,
                    Message = message,
                    Padding = 2
                }
            };

            // If no page has been registered by InitializableContentPage, the toast is skipped
            // without any error.
            if (CurrentPage != null)
            {
                await CurrentPage.DisplayToastAsync(toastOptions);
            }
        }
    }
}
