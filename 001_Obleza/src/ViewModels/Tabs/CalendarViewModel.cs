/*
 * Backs a calendar tab: it loads the active account's categories, the selected month's
 * transactions, its recurring items and all accounts, passes them to a bills calendar child, and
 * lists the month's transactions grouped by day. From Initialize until Finalize it listens to the
 * child's SelectedDay changes, which swap in that day's reminders, mark the transactions of that
 * date and send a scroll message. After each load it derives legend flags from the transactions,
 * the day's reminders and the child's own flags. Commands open edit pages through Shell routes
 * with query strings. Excluding a reminder stores a one-day exclusion and then reloads everything.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.Specialized;

using Xamarin.CommunityToolkit.ObjectModel;
using Obleza.Helpers;
using Obleza.Helpers.ModelHelpers;
using Serilog;

using Obleza.Models;
using Obleza.ViewModels.Base;
using Obleza.Contracts.Enums;
using Xamarin.Forms;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.UserControls;
using Obleza.Contracts.Messages;

namespace Obleza.ViewModels.Tabs
{
    public class CalendarViewModel : DashboardViewModel
    {
        /// <summary>
        /// Points at the Reminders collection of the calendar's selected day rather than a copy,
        /// and is replaced whenever the selected day changes.
        /// </summary>
        private ObservableRangeCollection<RecurringItemViewModel> _selectedDayRecurrings;

        private ObservableRangeCollection<Grouping<DateTime, TransactionItemViewModel>> _dateItems;

        /// <summary>
        /// The whole month's transactions from the last load that had an account. The day-selection
        /// handler marks items in it without reloading, and it stays null until such a load
        /// happens.
        /// </summary>
        private IEnumerable<TransactionItemViewModel> _transactions;

        private BillsCalendarViewModel _billsCalendarViewModel;

        private bool _isAnyLoan;

        private bool _isAnyTransfer;

        private bool _isAnySyncPending;

        private bool _isAnyOverdue;

        private bool _isAnyPaid;

        private bool _isAnyNotEnough;

        private bool _showTransactions;

        private bool _isTransactionsEmpty;

        private bool _isLegendVisible;

        private ICommand _addReminderCommand;

        private ICommand _payCommand;

        private ICommand _editReminderCommand;

        private ICommand _excludeCommand;

        private ICommand _addTransactionCommand;

        private ICommand _navigateBackToWelcomeCommand;

        /// <summary>
        /// Reads global state and raises no change of its own, so Initialize raises it explicitly
        /// to refresh bindings.
        /// </summary>
        public bool IsWelcomeActive => GlobalData.IsWelcomeActive;

        public ObservableRangeCollection<Grouping<DateTime, TransactionItemViewModel>> DateItems
        {
            get => _dateItems; set => SetProperty(ref _dateItems, value);
        }

        public bool IsTransactionsEmpty
        {
            get => _isTransactionsEmpty; set => SetProperty(ref _isTransactionsEmpty, value);
        }

        public BillsCalendarViewModel BillsCalendarViewModel
        {
            get => _billsCalendarViewModel; set => SetProperty(ref _billsCalendarViewModel, value);
        }

        public bool ShowTransactions
        {
            get => _showTransactions; set => SetProperty(ref _showTransactions, value);
        }

        public ObservableRangeCollection<RecurringItemViewModel> SelectedDayRecurrings
        {
            get => _selectedDayRecurrings; set => SetProperty(ref _selectedDayRecurrings, value);
        }

        public bool IsLegendVisible
        {
            get => _isLegendVisible;
            set => SetProperty(ref _isLegendVisible, value);
        }

        public bool IsAnySyncPending
        {
            get => _isAnySyncPending; set => SetProperty(ref _isAnySyncPending, value);
        }

        public bool IsAnyLoan
        {
            get => _isAnyLoan; set => SetProperty(ref _isAnyLoan, value);
        }

        public bool IsAnyTransfer
        {
            get => _isAnyTransfer; set => SetProperty(ref _isAnyTransfer, value);
        }

        public bool IsAnyOverdue
        {
            get => _isAnyOverdue; set => SetProperty(ref _isAnyOverdue, value);
        }

        public bool IsAnyPaid
        {
            get => _isAnyPaid; set => SetProperty(ref _isAnyPaid, value);
        }

        public bool IsAnyNotEnough
        {
            get => _isAnyNotEnough; set => SetProperty(ref _isAnyNotEnough, value);
        }

        protected override string PageName => "Calendar";

        public override double? BottomMargin => null;

        /// <summary>
        /// The collections and the calendar child are created here, so LoadData can call Clear and
        /// Initialize can subscribe without null checks.
        /// </summary>
        public CalendarViewModel() : base(true)
        {
            _dateItems = new ObservableRangeCollection<Grouping<DateTime, TransactionItemViewModel>>();
            _selectedDayRecurrings = new ObservableRangeCollection<RecurringItemViewModel>();

            _billsCalendarViewModel = new BillsCalendarViewModel();
        }

        public override async Task Initialize()
        {
            OnPropertyChanged(nameof(IsWelcomeActive));

            // This pairs with the unsubscribe in Finalize. Calling Initialize twice without
            // Finalize would attach the handler twice and run each day change twice.
            BillsCalendarViewModel.PropertyChanged += OnCalendarPropertyChanged;

            await base.Initialize();
        }

        public override async Task Finalize()
        {
            await base.Finalize();

            BillsCalendarViewModel.PropertyChanged -= OnCalendarPropertyChanged;
        }

        protected override async Task LoadData()
        {
            await base.LoadData();

            // This is cleared before the account check, so with no account the list stays empty.
            // _transactions and SelectedDayRecurrings keep whatever an earlier load left, and the
            // legend below is computed from them.
            DateItems.Clear();

            SelectedDate = GlobalData.SelectedDate;

            if (GlobalData.AccountSelector.Account != null)
            {
                var categoryModels = await GlobalData.DatabaseService.GetCategories(false, GlobalData.AccountSelector.Account.Id);

                var categoryViewModels = CategoriesHelper.GetCategoryViewModels(categoryModels);

                if (BillsCalendarViewModel != null)
                {
                    // After the calendar is initialised for the date, its SelectedDay is read
                    // straight away, so the reminders shown match the calendar's initial
                    // selection.
                    await BillsCalendarViewModel.InitializeAsync(SelectedDate, categoryViewModels);

                    SelectedDayRecurrings = BillsCalendarViewModel.SelectedDay.Reminders;

                    IsItemsEmpty = SelectedDayRecurrings is null || SelectedDayRecurrings.Count == 0;
                }

                // The query covers the whole month of SelectedDate. In a 30-day month it runs from
                // day 1 at 00:00:00 to day 30 at 23:59:59.
                var fromDate = new DateTime(SelectedDate.Year, SelectedDate.Month, 1, 0, 0, 0);
                var toDate = new DateTime(SelectedDate.Year, SelectedDate.Month, DateTime.DaysInMonth(SelectedDate.Year, SelectedDate.Month), 23, 59, 59);

                var transactionModels = await GlobalData.DatabaseService.GetTransactions(GlobalData.ActiveAccount.Id, fromDate, toDate);

                var recurrings = await GlobalData.DatabaseService.GetRecurrings(GlobalData.ActiveAccount.Id);

                var accounts = await GlobalData.DatabaseService.GetAccounts(true);

                // Recurrings and all accounts are passed in along with the transactions and
                // categories, so the built items can draw on them.
                _transactions = await TransactionsHelper.GetTransactionViewModels(GlobalData.ActiveAccount.Id, transactionModels, categoryModels, recurrings, accounts);

                DateItems.AddRange(await GetDateItems(_transactions), NotifyCollectionChangedAction.Add);
            }

            // Update legend
            IsAnyLoan = (_transactions != null && _transactions.Any(t => t.TransactionType == TransactionType.Loan || t.TransactionType == TransactionType.LoanAmortization)) || (SelectedDayRecurrings != null && SelectedDayRecurrings.Any(r => r.TransactionType == TransactionType.Loan));

            // IsAnyLoan counts Loan and LoanAmortization transactions, but only Loan among the
            // day's reminders. Transfer transactions count only when IsWide is true, while
            // transfer reminders always count.
            IsAnyTransfer = (IsWide && _transactions != null && _transactions.Any(t => t.TransactionType == TransactionType.Transfer)) || (SelectedDayRecurrings != null && SelectedDayRecurrings.Any(r => r.TransactionType == TransactionType.Transfer));

            // Pending sync is true if any loaded transaction is unsynced or the calendar reports
            // pending items.
            IsAnySyncPending = (_transactions != null && _transactions.Any(t => !t.IsSynced)) || _billsCalendarViewModel is not null && _billsCalendarViewModel.IsAnySyncPending;

            IsAnyOverdue = _billsCalendarViewModel != null && _billsCalendarViewModel.IsAnyOverdue;

            IsAnyPaid = _billsCalendarViewModel != null && _billsCalendarViewModel.IsAnyPaid;

            IsAnyNotEnough = _billsCalendarViewModel != null && _billsCalendarViewModel.IsAnyNotEnough;

            // The legend shows as soon as any one flag is set, and hides only when all six are
            // false.
            IsLegendVisible = IsAnyLoan || IsAnyTransfer || IsAnySyncPending || IsAnyOverdue || IsAnyPaid || IsAnyNotEnough;

            IsTransactionsEmpty = _transactions is null || _transactions.Count() == 0;

            // When the loaded month is the current one, the calendar moves its selection to today.
            // Otherwise it keeps the selection InitializeAsync gave it.
            if (this.SelectedDate.Month == DateTime.Today.Month && this.SelectedDate.Year == DateTime.Today.Year)
            {
                BillsCalendarViewModel.SetSelectedDay(DateTime.Today);
            }
        }

        /// <summary>
        /// Each command is built on first access and cached in its field, so bindings always
        /// receive the same instance.
        /// </summary>
        public ICommand AddReminderCommand => _addReminderCommand ?? (_addReminderCommand = new AsyncCommand(DoAddReminder));

        public ICommand PayCommand => _payCommand ?? (_payCommand = new AsyncCommand<RecurringItemViewModel>(DoPay));

        public ICommand EditReminderCommand => _editReminderCommand ?? (_editReminderCommand = new AsyncCommand<RecurringItemViewModel>(DoEditReminder));

        public ICommand ExcludeCommand => _excludeCommand ?? (_excludeCommand = new AsyncCommand<RecurringItemViewModel>(DoExclude));

        public ICommand AddTransactionCommand => _addTransactionCommand ?? (_addTransactionCommand = new AsyncCommand(DoAddTransaction));

        private async Task DoAddReminder()
        {
            // Nothing happens without a selected day, because its ItemDate becomes the new
            // reminder's date.
            if (BillsCalendarViewModel is not null && BillsCalendarViewModel.SelectedDay is not null)
            {
                IsBusy = true;

                await Task.Delay(20);

                await ShowAds();

                // string.Format renders ItemDate with the current culture's default date format,
                // so the target page must parse that same format.
                var href = string.Format("{0}?Date={1}", "RecurringEditionPage", BillsCalendarViewModel.SelectedDay.ItemDate);

                await Shell.Current.GoToAsync(href);
            }
        }

        private async Task DoAddTransaction()
        {
            if (BillsCalendarViewModel is not null && BillsCalendarViewModel.SelectedDay is not null)
            {
                IsBusy = true;

                await Task.Delay(20);

                var href = string.Format("{0}?SelectedDate={1}", "TransactionEditionPage", BillsCalendarViewModel.SelectedDay.ItemDate);

                await Shell.Current.GoToAsync(href);
            }
        }

        private async Task DoPay(RecurringItemViewModel recurring)
        {
            IsBusy = true;

            await Task.Delay(20);

            // Date and EstimatedAmount are formatted with the current culture, which puts the
            // amount's decimal separator into the query string.
            var href = string.Format("{0}?RecurringId={1}&SelectedDate={2}&Amount={3}", "TransactionEditionPage", recurring.Id, recurring.Date, recurring.EstimatedAmount);

            await Shell.Current.GoToAsync(href);
        }

        private async Task DoEditReminder(RecurringItemViewModel recurring)
        {
            IsBusy = true;

            await Task.Delay(20);

            // Only RecurringType.Reminder opens the recurring editor; every other type is sent to
            // the loan editor.
            if (recurring.RecurringType == RecurringType.Reminder)
            {
                var href = string.Format("{0}?ItemId={1}", "RecurringEditionPage", recurring.Id);

                await Shell.Current.GoToAsync(href);
            }
            else
            {
                var href = string.Format("{0}?ItemId={1}", "LoanEditionPage", recurring.Id);

                await Shell.Current.GoToAsync(href);
            }
        }

        private async Task DoExclude(RecurringItemViewModel recurring)
        {
            IsBusy = true;

            await Task.Delay(20);

            var answer = await Application.Current.MainPage.DisplayAlert(Resources.AppResources.ExcludeString, Resources.AppResources.ExcludeMessageString, Resources.AppResources.YesString, Resources.AppResources.NoString);

            if (answer)
            {
                // Start and end are the same date with a non-repetitive range type, so only this
                // one occurrence is excluded. IsSynced false marks it for a later sync.
                var exclusion = new RecurringExclusionItem()
                {
                    ExcludedRangeStart = recurring.Date,
                    ExcludedRangeEnd = recurring.Date,
                    ExclusionType = Contracts.Enums.ExclusionType.DateRangeNonRepetitive,
                    RecurringId = recurring.Id,
                    IsSynced = false
                };

                await GlobalData.DatabaseService.AddItemAsync(exclusion);

                // A full reload rebuilds the calendar, the reminders and the legend, so the
                // excluded occurrence disappears.
                await LoadData();
            }

            // This clears the busy state whether the user answered yes or no.
            IsBusy = false;
        }

        /// <summary>
        /// This is an async void event handler, so the caller cannot await it or see its
        /// exceptions; the catch logs them instead. Every property other than SelectedDay is
        /// ignored.
        /// </summary>
        private async void OnCalendarPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BillsCalendarViewModel.SelectedDay))
            {
                IsBusy = true;

                try
                {
                    await Task.Delay(20);

                    SelectedDayRecurrings = BillsCalendarViewModel.SelectedDay.Reminders;

                    // The empty state follows the newly selected day's reminders, with null
                    // counted as empty.
                    IsItemsEmpty = SelectedDayRecurrings is null || SelectedDayRecurrings.Count == 0;

                    // The Select is used only for its side effect, and ToList forces it to run:
                    // each transaction's IsDateSelected becomes true only when its Date equals the
                    // selected ItemDate, time of day included.
                    if (_transactions is not null)
                    {
                        // Highlight selected date
                        _transactions.Select(t => t.IsDateSelected = t.Date == BillsCalendarViewModel.SelectedDay.ItemDate).ToList();

                        // The first match follows the order of _transactions, not the display
                        // order of the grouped list.
                        var transactionFirst = _transactions.FirstOrDefault(t => t.IsDateSelected == true);

                        if (transactionFirst is not null)
                        {
                            // Scroll to selected date
                            var message = new ScrollToItemMessage()
                            {
                                Item = transactionFirst
                            };

                            // Only subscribers registered for this sender type and the
                            // "ScrollToItem" key receive the message. If no transaction matches,
                            // nothing is sent and the list keeps its position.
                            MessagingCenter.Send(this, "ScrollToItem", message);
                        }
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
        }

        /// <summary>
        /// Groups transactions by the calendar day of their Date value, whatever their time of
        /// day. UWP lists the oldest date first, other platforms the newest first.
        /// </summary>
        private async Task<ObservableRangeCollection<Grouping<DateTime, TransactionItemViewModel>>> GetDateItems(IEnumerable<TransactionItemViewModel> transactions)
        {
            var items = new ObservableRangeCollection<Grouping<DateTime, TransactionItemViewModel>>();

            var dateItems = new ObservableRangeCollection<TransactionItemViewModel>();
            // The input is enumerated once here, on the calling thread, before the grouping moves
            // to a background task.
            dateItems.AddRange(transactions, NotifyCollectionChangedAction.Add);

            await Task.Run(() =>
            {
                // Keys are Date.Date, so transactions at 09:00 and 18:30 on one day share a group
                // keyed at midnight. Within a group, items keep their input order.
                var groups = dateItems.GroupBy(dateItem => dateItem.Date.Date).Select(dateItemGroup => new Grouping<DateTime, TransactionItemViewModel>(dateItemGroup.Key, dateItemGroup));

                if (Device.RuntimePlatform == Device.UWP)
                {
                    items = new ObservableRangeCollection<Grouping<DateTime, TransactionItemViewModel>>(groups.OrderBy(s => s.Key));
                }
                else
                {
                    items = new ObservableRangeCollection<Grouping<DateTime, TransactionItemViewModel>>(groups.OrderByDescending(s => s.Key));
                }
            });

            // The items variable is reassigned inside the task, and the await guarantees that
            // assignment is finished before it is returned.
            return items;
        }

        public ICommand NavigateBackToWelcomeCommand => _navigateBackToWelcomeCommand ?? (_navigateBackToWelcomeCommand = new AsyncCommand(DoNavigateBackToWelcome));

        private async Task DoNavigateBackToWelcome()
        {
            // The leading double slash makes the route absolute, so Shell replaces the navigation
            // stack with BalancesPage instead of pushing onto it.
            var href = "//BalancesPage";

            await Shell.Current.GoToAsync(href);
        }
    }
}
