/*
 * Drives the balances tab: it loads accounts from the database service into item view models,
 * groups them by account type for the list, and sums their current and forecast balances into
 * totals. It also runs a first-run welcome walkthrough, moving CurrentStep between Welcome and
 * Reminders with Prev and Next commands whose enabled state is recomputed on every step change,
 * and lets the user skip it. Initialize does the one-time GlobalData setup before the base
 * initialization runs. LoadData must fill _accounts before grouping, the legend flags and the
 * totals read it. Other commands push Shell routes, and the two add commands show ads first.
 */
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Obleza.Contracts.Interfaces.Helpers;
using Obleza.Contracts.Interfaces.Services;
using Obleza.Helpers;
using Obleza.Helpers.ModelHelpers;
using Obleza.Resources;
using Obleza.Services;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.Tabs
{
    public class BalancesViewModel : ItemsViewModelBase
    {
        //Items view models, synced lists
        ObservableRangeCollection<Grouping<AccountType, AccountItemViewModel>> _accountGroups;
        public ObservableRangeCollection<Grouping<AccountType, AccountItemViewModel>> AccountGroups
        {
            get => _accountGroups;
            set => SetProperty(ref _accountGroups, value);
        }

        IEnumerable<AccountItemViewModel> _accounts;

        /// <summary>
        /// These flags are computed from _accounts on each read and are false while it is null.
        /// They raise no change notification themselves, so LoadData raises them after replacing
        /// _accounts.
        /// </summary>
        public bool IsAnyOverdue => _accounts?.Any(r => r.IsAnyOverdue) ?? false;
        public bool IsAnyNotEnough => _accounts?.Any(r => r.IsAnyNotEnough) ?? false;
        /// <summary>
        /// An account counts as pending when either its balance or the account itself is not
        /// synced.
        /// </summary>
        public bool IsAnySyncPending => _accounts?.Any(t => t.IsBalanceNotSynced || !t.IsSynced) ?? false;
        public bool IsLegendVisible => IsAnySyncPending || IsAnyNotEnough || IsAnyOverdue;

        double _totalBalance;
        public double TotalBalance
        {
            get => _totalBalance;
            set => SetProperty(ref _totalBalance, value);
        }

        double _totalForecast;
        public double TotalForecast
        {
            get => _totalForecast;
            set => SetProperty(ref _totalForecast, value);
        }

        public BalancesViewModel()
        {
            // Assigning CurrentStep through its setter, not the field, also sets IsPrevEnabled to
            // false and creates both step commands.
            _itemType = ItemType.Account;

            CurrentStep = Contracts.Enums.WelcomeStep.Welcome;
        }

        #region Commands
        ICommand _addTransactionCommand;
        /// <summary>
        /// Each command is created lazily on first read and then reused.
        /// </summary>
        public ICommand AddTransactionCommand => _addTransactionCommand ??= new AsyncCommand(DoAddTransaction);

        ICommand _itemTappedCommand;
        public ICommand ItemTappedCommand => _itemTappedCommand ??= new AsyncCommand<IItemDisplayBase>(DoItemTapped);

        ICommand _addAccountCommand;
        public ICommand AddAccountCommand => _addAccountCommand ??= new AsyncCommand(DoAddAccount);

        async Task DoAddTransaction()
        {
            IsBusy = true;
            await Task.Delay(20);

            await ShowAds();

            await Shell.Current.GoToAsync("TransactionEditionPage");
        }

        async Task DoAddAccount()
        {
            IsBusy = true;
            await Task.Delay(20);

            await ShowAds();

            await Shell.Current.GoToAsync("AccountEditionPage");
        }

        async Task DoItemTapped(IItemDisplayBase item)
        {
            IsBusy = true;
            await Task.Delay(20);

            // The tapped item's Id travels as a query parameter, so an Id of 7 gives
            // "AccountDetailPage?SelectedAccountId=7".
            var navigationParameter = $"AccountDetailPage?SelectedAccountId={item.Id}";
            await Shell.Current.GoToAsync(navigationParameter);
        }

        #endregion

        #region Initialize and load data

        protected override string PageName => "Balances";

        public override double? BottomMargin => null;

        public override async Task Initialize()
        {
            // Global setup runs only once. InitializeCore is awaited before Initialize, and
            // IsWelcomeActive is copied before UpdateGridMargin because the bottom margin depends
            // on it.
            if (!GlobalData.IsInitialized)
            {
                await GlobalData.InitializeCore();

                GlobalData.Initialize();

                IsWelcomeActive = GlobalData.IsWelcomeActive;

                UpdateGridMargin();

                if (IsWelcomeActive && Device.RuntimePlatform == Device.Android)
                {
                    // On Android during the welcome, the status bar takes WelcomeColor from the
                    // merged dictionary whose source contains Styles/Colors.xaml. If no such
                    // dictionary exists, the colour is left unchanged.
                    var colorsDictionary = Application.Current.Resources.MergedDictionaries.Where(md => md.Source.OriginalString.Contains("Styles/Colors.xaml"))
                                                                                                                       .FirstOrDefault();
                    if (colorsDictionary != null)
                    {
                        DependencyService.Get<IEnvironment>()?.SetStatusBarColor((Color)colorsDictionary["WelcomeColor"]);
                    }
                }
            }

            // The base initialization runs whether or not the global setup ran.
            await base.Initialize();
        }

        /// <summary>
        /// Runs the base load first. The accounts are then converted into item view models, and
        /// everything below reads that single _accounts sequence.
        /// </summary>
        protected override async Task LoadData()
        {
            await base.LoadData();

            //Read order is important
            //Load accounts first
            _accounts = await AccountsHelper.GetAccountViewModels(await GlobalData.DatabaseService.GetAccounts(false), true);

            //Load groups
            AccountGroups = await GetAccountGroups(_accounts);

            // A null or zero-length account list marks the tab as empty.
            IsItemsEmpty = _accounts == null || _accounts.Count() == 0;
            OnPropertyChanged(nameof(IsAnySyncPending));
            OnPropertyChanged(nameof(IsAnyOverdue));
            OnPropertyChanged(nameof(IsAnyNotEnough));
            OnPropertyChanged(nameof(IsLegendVisible));

            // The totals are recalculated only when accounts exist, otherwise they keep their
            // previous values. Notifications are raised either way. For example, balances of 100
            // and -30 give a TotalBalance of 70.
            if (_accounts != null)
                TotalBalance = _accounts.Sum(a => a.CurrentBalance);
            OnPropertyChanged(nameof(TotalBalance));
            if (_accounts != null)
                TotalForecast = _accounts.Sum(a => a.ForecastBalance);
            OnPropertyChanged(nameof(TotalForecast));
        }

        /// <summary>
        /// Groups the accounts on a background thread, one Grouping per AccountType, ordered by the
        /// enum's sort order. A null input returns an empty collection. The await makes sure the
        /// collection replaced inside the lambda is the one returned.
        /// </summary>
        async Task<ObservableRangeCollection<Grouping<AccountType, AccountItemViewModel>>> GetAccountGroups(IEnumerable<AccountItemViewModel> accounts)
        {
            ObservableRangeCollection<Grouping<AccountType, AccountItemViewModel>> items = new ObservableRangeCollection<Grouping<AccountType, AccountItemViewModel>>();
            if (accounts != null)
            {
                await Task.Run(() =>
                {
                    IEnumerable<Grouping<AccountType, AccountItemViewModel>> accountTypeGroups = accounts.GroupBy(account => account.AccountType).Select(accountTypeGroup => new Grouping<AccountType, AccountItemViewModel>(accountTypeGroup.Key, accountTypeGroup));

                    items = new ObservableRangeCollection<Grouping<AccountType, AccountItemViewModel>>(accountTypeGroups.OrderBy(s => s.Key));
                });
            }
            return items;
        }
        #endregion

        #region Welcome Management
        WelcomeStep _currentStep;
        public WelcomeStep CurrentStep
        {
            get => _currentStep;
            set
            {
                // Next is enabled only below Reminders and Prev only above Welcome, which keeps
                // the step within that range. Raising CanExecuteChanged afterwards makes bound
                // buttons re-query CanExecuteNext and CanExecutePrev.
                SetProperty(ref _currentStep, value);

                IsNextEnabled = _currentStep < WelcomeStep.Reminders;
                IsPrevEnabled = _currentStep > WelcomeStep.Welcome;

                ((AsyncCommand)PrevStepCommand).RaiseCanExecuteChanged();
                ((AsyncCommand)NextStepCommand).RaiseCanExecuteChanged();
            }
        }

        bool _isWelcomeActive;
        public bool IsWelcomeActive
        {
            get => _isWelcomeActive;
            set => SetProperty(ref _isWelcomeActive, value);
        }

        bool _isPrevEnabled;
        public bool IsPrevEnabled
        {
            get => _isPrevEnabled;
            set => SetProperty(ref _isPrevEnabled, value);
        }

        bool _isNextEnabled;
        public bool IsNextEnabled
        {
            get => _isNextEnabled;
            set => SetProperty(ref _isNextEnabled, value);
        }

        ICommand _prevStepCommand;
        public ICommand PrevStepCommand => _prevStepCommand ??= new AsyncCommand(DoPrevStep, CanExecutePrev);

        ICommand _nextStepCommand;
        public ICommand NextStepCommand => _nextStepCommand ??= new AsyncCommand(DoNextStep, CanExecuteNext);

        ICommand _skipCommand;
        public ICommand SkipCommand => _skipCommand ??= new AsyncCommand(DoSkip);

        ICommand _navigateToManagementCommand;
        public ICommand NavigateToManagementCommand => _navigateToManagementCommand ??= new AsyncCommand<ManagementPage>(DoNavigateToManagement);

        ICommand _navigateToCalendarCommand;
        public ICommand NavigateToCalendarCommand => _navigateToCalendarCommand ??= new AsyncCommand(DoNavigateToCalendar);

        /// <summary>
        /// Moves one enum value forward or back. The CanExecute guards stop it at Reminders and
        /// Welcome.
        /// </summary>
        async Task DoNextStep() => await Task.Run(() => CurrentStep = CurrentStep + 1);

        async Task DoPrevStep() => await Task.Run(() => CurrentStep = CurrentStep - 1);

        bool CanExecuteNext(object arg) => IsNextEnabled;

        bool CanExecutePrev(object arg) => IsPrevEnabled;

        /// <summary>
        /// Skipping from the last step, Reminders, needs no confirmation. Any earlier step asks
        /// with a Yes/No alert first.
        /// </summary>
        async Task DoSkip()
        {
            bool confirmed = true;

            if (CurrentStep != Contracts.Enums.WelcomeStep.Reminders)
            {
                confirmed = await Application.Current.MainPage.DisplayAlert(AppResources.SkipString, AppResources.SkipMessageString, AppResources.YesString, AppResources.NoString);
            }

            if (confirmed)
            {
                // Clears both the global and the local welcome flag. The margin is then
                // recomputed, because the bottom inset no longer uses 8, and the theme from
                // settings is applied.
                GlobalData.IsWelcomeActive = false;
                IsWelcomeActive = false;
                UpdateGridMargin();

                ThemeHelper.SetTheme(SettingsService.ThemeOption);
            }
        }

        /// <summary>
        /// Maps a management destination to its Shell route. Reminders goes to "RecurringsPage". A
        /// value without a case leaves the route empty, and no navigation happens.
        /// </summary>
        internal static async Task DoNavigateToManagement(ManagementPage destination)
        {
            var navigationParameter = string.Empty;

            switch (destination)
            {
                case ManagementPage.Accounts:
                    navigationParameter = "AccountsPage";
                    break;
                case ManagementPage.Categories:
                    navigationParameter = "CategoriesPage";
                    break;
                case ManagementPage.Budgets:
                    navigationParameter = "BudgetsPage";
                    break;
                case ManagementPage.Loans:
                    navigationParameter = "LoansPage";
                    break;
                case ManagementPage.Reminders:
                    navigationParameter = "RecurringsPage";
                    break;
                case ManagementPage.AccountImages:
                    navigationParameter = "AccountImagesPage";
                    break;
                case ManagementPage.CategoryImages:
                    navigationParameter = "CategoryImagesPage";
                    break;
            }

            if (!(string.IsNullOrEmpty(navigationParameter)))
            {
                await Shell.Current.GoToAsync(navigationParameter);
            }
        }

        async Task DoNavigateToCalendar()
        {
            // The leading "//" makes this an absolute Shell route to the calendar rather than a
            // page pushed on the current stack.
            var navigationParameter = "//CalendarPage";
            await Shell.Current.GoToAsync(navigationParameter);
        }
        #endregion

        #region UI Handling
        /// <summary>
        /// When no insets service is registered, GridMargin is left as it was. Otherwise the bottom
        /// inset is based on 8 during the welcome and on BottomMargin, which is null here,
        /// afterwards. The top inset takes ConsiderNavBar into account.
        /// </summary>
        protected override void UpdateGridMargin()
        {
            var insetsService = DependencyService.Get<IInsetsService>();

            if (insetsService != null)
            {
                var top = insetsService.GetSafeAreaTop(ConsiderNavBar);
                var bottom = insetsService.GetSafeAreaBottom(IsWelcomeActive ? 8 : BottomMargin);
                var left = insetsService.GetSafeAreaLeft();
                var right = insetsService.GetSafeAreaRight();

                GridMargin = new Thickness(left, top, right, bottom);
            }
        }
        #endregion
    }
}
