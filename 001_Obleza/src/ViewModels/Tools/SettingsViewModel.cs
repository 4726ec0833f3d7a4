/*
 * Backs a settings screen that ties the currency choice, the password and fingerprint lock and the
 * OneDrive sync options to values kept in SettingsService. Initialize builds a currency list on a
 * background task and restores the saved choice. It then checks for fingerprint support, loads the
 * password and OneDrive state, and only at the end hooks its own PropertyChanged event; Finalize
 * unhooks that handler and the LoggedAccount message subscription. The login, logout and restore
 * commands work through the shared services in GlobalData and set IsBusy around the work. After
 * setup, flipping IsPasswordSet runs DoSetPassword, which either opens the password page or wipes
 * the stored credentials.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Messages;
using Obleza.Helpers;
using Obleza.Resources;
using Obleza.Services;
using Obleza.ViewModels.Base;
using Plugin.Fingerprint;
using Shiny.Notifications;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obleza.ViewModels.Tools
{
    public class SettingsViewModel : ViewModelBase
    {
        bool _isPasswordSet;
        /// <summary>
        /// Guards DoSetPassword against running again while it is still awaiting navigation to the
        /// password page.
        /// </summary>
        bool _isSettingPassword;
        bool _isFingerPrintAvailable;
        string _loggedAccount;
        protected override string PageName => "Settings";
        public override bool ConsiderNavBar => true;


        private CurrencyItem _selectedCurrency;
        private ObservableCollection<CurrencyItem> _currencies = null;
        public string LoggedAccount
        {
            get => _loggedAccount;
            set => SetProperty(ref _loggedAccount, value);
        }

        public bool IsPasswordSet
        {
            get => _isPasswordSet;
            set
            {
                SetProperty(ref _isPasswordSet, value);
                // IsFingerprintEnabled is computed from this field, so its binding has to be
                // notified separately.
                OnPropertyChanged(nameof(IsFingerprintEnabled));
            }
        }

        public bool IsFingerPrintAvailable
        {
            get => _isFingerPrintAvailable;
            set
            {
                SetProperty(ref _isFingerPrintAvailable, value);
                OnPropertyChanged(nameof(IsFingerprintEnabled));
            }
        }

        /// <summary>
        /// True only when a password is set and the device reports fingerprint support; for
        /// example, a password set with IsAvailableAsync returning false gives false.
        /// </summary>
        public bool IsFingerprintEnabled
        {
            get
            {
                return _isPasswordSet && _isFingerPrintAvailable;
            }
        }

        public string LocalCurrencyName
        {
            get
            {
                try
                {
                    // RegionInfo throws for culture names that map to no region, and that case
                    // falls through to the fallback text.
                    var region = new RegionInfo(CultureInfo.CurrentUICulture.Name);
                    return $"({region.CurrencyEnglishName})";
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

                return "Unknown Region";
            }
        }

        /// <summary>
        /// Scans all non-neutral cultures and groups them by ISO currency symbol, so each currency
        /// appears once with every culture name that uses it; for example, de-DE and fr-FR both
        /// land in the single EUR item.
        /// </summary>
        private async Task<ObservableCollection<CurrencyItem>> CreateCurrenciesList()
        {
            var currencies = new ObservableCollection<CurrencyItem>();

            // The enumeration runs off the calling thread, and the collection is not bound until
            // it is returned.
            await Task.Run(() =>
            {
                var culturesRegion = CultureInfo.GetCultures(CultureTypes.AllCultures)
                                    .Where(c => !c.IsNeutralCulture)
                                    .Select(culture =>
                                    {
                                        try
                                        {
                                            // Skips the culture with LCID 127; cultures whose
                                            // RegionInfo cannot be built return null, and the next
                                            // Where drops them.
                                            return culture.LCID == 127 ? null : new Tuple<string, RegionInfo>(culture.Name, new RegionInfo(culture.Name));
                                        }
                                        catch
                                        {
                                            return null;
                                        }
                                    })
                                    .Where(ri => ri != null)
                                    .GroupBy(ri => ri.Item2.ISOCurrencySymbol);

                foreach (var item in culturesRegion)
                {
                    // Name uses the first member of the group for both the symbol and the English
                    // name, separated by a tab.
                    currencies.Add(new CurrencyItem
                    {
                        CultureNames = item.ToList().ConvertAll(t => t.Item1).Distinct(),
                        Name = $"{item.First().Item2.ISOCurrencySymbol} \t {item.First().Item2.CurrencyEnglishName}"
                    });
                }

                // Sorting by Name orders the list by ISO code; the captured variable is replaced
                // here, and because the task is awaited the method returns the sorted copy.
                currencies = new ObservableCollection<CurrencyItem>(currencies.OrderBy(c => c.Name));
            });

            return currencies;
        }

        /// <summary>
        /// Has no backing field; reads and writes SettingsService directly and raises the change
        /// itself.
        /// </summary>
        public bool IsUseLocalCurrencySet
        {
            get
            {
                return SettingsService.UseLocalCurrency;
            }
            set
            {
                SettingsService.UseLocalCurrency = value;
                OnPropertyChanged(nameof(IsUseLocalCurrencySet));
            }
        }
        public CurrencyItem SelectedCurrency
        {
            get => _selectedCurrency;
            set
            {
                SetProperty(ref _selectedCurrency, value);

                // Only the first culture name of the currency is stored, and Initialize later
                // finds the item whose names contain it; a null selection leaves the stored value
                // as it was.
                if (_selectedCurrency != null)
                    SettingsService.CustomCurrencyName = _selectedCurrency.CultureNames.FirstOrDefault();
            }
        }

        public ObservableCollection<CurrencyItem> Currencies
        {
            get => _currencies;
            set => SetProperty(ref _currencies, value);
        }

        ICommand loginCommand;
        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public ICommand LoginCommand => loginCommand ?? (loginCommand = new AsyncCommand(DoLogin));

        private async Task DoLogin()
        {
            IsBusy = true;

            await Task.Delay(20);

            try
            {
                // With no internet the method shows an alert and returns, and the finally block
                // still clears IsBusy.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.NotConnectedString, AppResources.NoInternetConnectionString, AppResources.OKString);
                    return;
                }

                // The service is initialised before sign-in, and the login state is read back from
                // it afterwards.
                await GlobalData.OneDriveService.InitAsync(false);

                await GlobalData.OneDriveService.SignInAsync();

                IsLoggedIn = GlobalData.OneDriveService.IsLoggedIn;
                LoggedAccount = GlobalData.OneDriveService.LoggedAccount;

                UpdateLoginStatus();
            }
            catch (Exception ex)
            {
                // Failures are only logged, so IsLoggedIn and LoggedAccount keep their earlier
                // values.
                Console.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        ICommand logoutCommand;
        public ICommand LogoutCommand => logoutCommand ?? (logoutCommand = new AsyncCommand(DoLogout));

        private async Task DoLogout()
        {
            IsBusy = true;

            try
            {
                await Task.Delay(20);
                // The setter also persists this, so auto-sync is stored as off before logout is
                // attempted, even if logout then throws.
                IsAutoSyncEnabled = false;

                await GlobalData.OneDriveService.DoLogoutAsync();

                LoggedAccount = GlobalData.OneDriveService.LoggedAccount;
                IsLoggedIn = GlobalData.OneDriveService.IsLoggedIn;

                UpdateLoginStatus();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }


        /// <summary>
        /// IsRestoreEnabled and the restore command's CanExecute depend on login state that is not
        /// tracked by notification, so both are refreshed here. The cast holds because
        /// RestoreOneDriveDataCommand is always built as an AsyncCommand.
        /// </summary>
        public void UpdateLoginStatus()
        {
            OnPropertyChanged(nameof(IsRestoreEnabled));

            ((AsyncCommand)RestoreOneDriveDataCommand).RaiseCanExecuteChanged();
        }

        ICommand restoreOneDriveDataCommand;
        public ICommand RestoreOneDriveDataCommand => restoreOneDriveDataCommand ?? (restoreOneDriveDataCommand = new AsyncCommand(DoRestoreOneDriveData, CanExecuteRestoreOneDrive));

        private bool CanExecuteRestoreOneDrive(object arg)
        {
            // Reads the service directly rather than the IsLoggedIn property of this class.
            return GlobalData.OneDriveService.IsLoggedIn;
        }

        private async Task DoRestoreOneDriveData()
        {
            // The confirmation comes before IsBusy is set, so declining leaves the busy state
            // untouched.
            var confirmed = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.RestoreOneDriveString, AppResources.RestoreOneDriveMessageString, AppResources.YesString, AppResources.NoString);

            if (!confirmed)
                return;

            IsBusy = true;

            await Task.Delay(20);

            try
            {
                // The local sync status of both databases is cleared before the restore starts.
                await GlobalData.DatabaseService.ClearLocalSyncStatus();
                await GlobalData.ImageDatabaseService.ClearLocalSyncStatus();

                var syncStatus = await GlobalData.SyncService.RestoreOneDriveDataAsync();

                // If another device is syncing, the user gets an alert instead of a notification;
                // any status other than this one and Completed produces no message.
                if (syncStatus == SyncStatus.SyncInProgressInOtherDevice)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.SyncString, AppResources.SyncInProgressString, AppResources.OKString);
                    return;
                }

                if (syncStatus == SyncStatus.Completed)
                {
                    await GlobalData.NotificationManager.Send(AppResources.RestoreOneDriveString, AppResources.ActionCompletedString);
                }
            }
            catch (Exception)
            {
                // The exception itself is discarded, and only a generic text is sent.
                await GlobalData.NotificationManager.Send(AppResources.RestoreOneDriveString, $"Error");
            }
            finally
            {
                IsBusy = false;
            }
        }

        string _lastSyncText;
        public string LastSyncText
        {
            get => _lastSyncText;
            set => SetProperty(ref _lastSyncText, value);
        }

        bool _isAutoSyncEnabled;
        public bool IsAutoSyncEnabled
        {
            get => _isAutoSyncEnabled;
            set
            {
                // Every change is persisted, including the one made from InitOneDriveInfo.
                SetProperty(ref _isAutoSyncEnabled, value);

                SettingsService.IsAutoSyncEnabled = value;
            }
        }

        bool _isLoggedIn;
        public bool IsLoggedIn
        {
            get => _isLoggedIn;
            set => SetProperty(ref _isLoggedIn, value);
        }

        bool _isLoadingAccount;
        public bool IsLoadingAccount
        {
            get => _isLoadingAccount;
            set => SetProperty(ref _isLoadingAccount, value);
        }


        public bool IsRestoreEnabled
        {
            // Recomputed only when notified, which happens in Initialize and UpdateLoginStatus,
            // not on every IsLoggedIn change.
            get => IsLoggedIn && !GlobalData.IsSyncing;
        }

        public bool IsFingerPrintSet
        {
            get => SettingsService.IsFingerprintEnabled;
            // Passes straight through to settings without raising a change notification.
            set => SettingsService.IsFingerprintEnabled = value;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Set default currency culture name for the first time
            if (string.IsNullOrEmpty(SettingsService.CustomCurrencyName))
                SettingsService.CustomCurrencyName = CultureInfo.CurrentUICulture.Name;

            Currencies = await CreateCurrenciesList();
            // If no item contains the stored name, SelectedCurrency becomes null and nothing is
            // written back.
            SelectedCurrency = Currencies.FirstOrDefault(c => c.CultureNames.Contains(SettingsService.CustomCurrencyName));

            await InitFingerprintAsync();

            IsPasswordSet = SettingsService.IsPasswordSet;

            // OneDrive section
            InitOneDriveInfo();
            OnPropertyChanged(nameof(IsRestoreEnabled));

            // Hooked last so that setting IsPasswordSet above does not trigger DoSetPassword.
            PropertyChanged += SettingsViewModel_PropertyChanged;
        }

        public async override Task Finalize()
        {
            await base.Finalize();

            PropertyChanged -= SettingsViewModel_PropertyChanged;

            // Pairs with the subscription made in InitOneDriveInfo.
            MessagingCenter.Unsubscribe<OneDriveConnectionService, LoggedAccountMessage>(this, "LoggedAccount");
        }

        private void InitOneDriveInfo()
        {
            IsAutoSyncEnabled = SettingsService.IsAutoSyncEnabled;

            if (string.IsNullOrEmpty(SettingsService.LastSyncText))
            {
                LastSyncText = AppResources.NoneString;
            }
            else
            {
                LastSyncText = SettingsService.LastSyncText;
            }

            // While the account is still loading, the state arrives later through the message;
            // otherwise it is read from the service right away.
            if (GlobalData.IsLoadingLoggedAccount)
            {
                MessagingCenter.Subscribe<OneDriveConnectionService, LoggedAccountMessage>(this, "LoggedAccount", OnLoggedAccountMessage);
            }
            else
            {
                IsLoggedIn = GlobalData.OneDriveService.IsLoggedIn;
                LoggedAccount = GlobalData.OneDriveService.LoggedAccount;
            }
        }

        private async Task InitFingerprintAsync()
        {
            try
            {
                IsFingerPrintAvailable = await CrossFingerprint.Current.IsAvailableAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Runs as async void from the PropertyChanged handler. Turning the switch on with no
        /// stored password opens the password page; in every other case the flag, password,
        /// question and answer are cleared.
        /// </summary>
        async void DoSetPassword()
        {
            if (_isSettingPassword)
                return;

            if (IsPasswordSet && string.IsNullOrEmpty(SettingsService.Password))
            {
                _isSettingPassword = true;
                await Shell.Current.GoToAsync(nameof(Views.ItemEdition.PasswordEditionPage));
            }
            else
            {
                SettingsService.IsPasswordSet = false;
                SettingsService.Password = string.Empty;
                SettingsService.Question = string.Empty;
                SettingsService.Answer = string.Empty;
            }

            // Reset once GoToAsync has completed, which is when navigation finishes rather than
            // when the page is closed.
            _isSettingPassword = false;
        }

        private void OnLoggedAccountMessage(OneDriveConnectionService arg1, LoggedAccountMessage message)
        {
            // Copies the message's login state and account, then refreshes restore availability as
            // the commands do.
            IsLoggedIn = message.IsLoggedIn;
            LoggedAccount = message.Account;

            UpdateLoginStatus();
        }

        private void SettingsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to IsPasswordSet are acted on.
            if (e.PropertyName == nameof(IsPasswordSet))
            {
                DoSetPassword();
            }
        }
    }
}
