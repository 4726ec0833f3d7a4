/*
 * Loads one month of the active account's transactions, groups them by day for display and sets
 * the flags that drive a legend. LoadData runs the base load, builds the month window from
 * SelectedDate, fetches accounts, transactions, categories and recurrings, and passes them to
 * TransactionsHelper to build item view models. It then replaces DateItems with the day groups
 * from GetDateItems. The cached _transactions list is the single source for the emptiness flag and
 * the per-type flags, which are recomputed at the end of every load.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Obleza.Models;
using Obleza.Helpers;
using Obleza.Contracts.Enums;
using Obleza.ViewModels.Base;
using Xamarin.CommunityToolkit.ObjectModel;
using Obleza.ViewModels.DataDisplay;
using Xamarin.Forms;

namespace Obleza.ViewModels.Tabs
{
    public class MovementsViewModel : DashboardViewModel
    {
        /// <summary>
        /// Holds the last loaded item view models, or null when there is no active account; every
        /// flag in LoadData is derived from it.
        /// </summary>
        IEnumerable<TransactionItemViewModel> _transactions;
        ObservableRangeCollection<Grouping<DateTime, TransactionItemViewModel>> _dateItems;

        bool _isAnyIncome;
        bool _isAnyExpense;
        bool _isAnyLoan;
        bool _isAnyTransfer;
        bool _isAnySyncPending;

        bool _isLegendVisible;

        protected override string PageName => "Movements";

        public override double? BottomMargin => null;

        public MovementsViewModel() : base(true)
        {
            _itemType = ItemType.Transaction;
            // Created up front so the Clear call in LoadData has a collection to act on before the
            // first load assigns one.
            _dateItems = new ObservableRangeCollection<Grouping<DateTime, TransactionItemViewModel>>();
        }

        public ObservableRangeCollection<Grouping<DateTime, TransactionItemViewModel>> DateItems
        {
            get => _dateItems;
            set => SetProperty(ref _dateItems, value);
        }

        public bool IsAnyIncome
        {
            get => _isAnyIncome;
            set => SetProperty(ref _isAnyIncome, value);
        }

        public bool IsAnyExpense
        {
            get => _isAnyExpense;
            set => SetProperty(ref _isAnyExpense, value);
        }

        public bool IsAnySyncPending
        {
            get => _isAnySyncPending;
            set => SetProperty(ref _isAnySyncPending, value);
        }

        public bool IsAnyLoan
        {
            get => _isAnyLoan;
            set => SetProperty(ref _isAnyLoan, value);
        }

        public bool IsAnyTransfer
        {
            get => _isAnyTransfer;
            set => SetProperty(ref _isAnyTransfer, value);
        }

        public bool IsLegendVisible
        {
            get => _isLegendVisible;
            set => SetProperty(ref _isLegendVisible, value);
        }

        protected override async Task LoadData()
        {
            await base.LoadData();

            // The window spans the whole selected month: for a 30-day month it runs from day 1 at
            // 00:00:00 to day 30 at 23:59:59, using DaysInMonth so leap-year Februaries end on day
            // 29.
            var startDate = new DateTime(SelectedDate.Year, SelectedDate.Month, 1, 0, 0, 0);
            var endDate = new DateTime(SelectedDate.Year, SelectedDate.Month, DateTime.DaysInMonth(SelectedDate.Year, SelectedDate.Month), 23, 59, 59);

            // Emptied first so that if there is no active account the view shows no groups,
            // because the else branch does not touch DateItems.
            DateItems.Clear();

            if (GlobalData.ActiveAccount != null)
            {
                var accounts = await GlobalData.DatabaseService.GetAccounts(true);
                var transactionModels = await GlobalData.DatabaseService.GetTransactions(GlobalData.ActiveAccount.Id, startDate, endDate);
                var categories = await GlobalData.DatabaseService.GetCategories(true, GlobalData.ActiveAccount.Id);
                var recurringModels = await GlobalData.DatabaseService.GetRecurrings(GlobalData.ActiveAccount.Id);

                _transactions = await TransactionsHelper.GetTransactionViewModels(GlobalData.ActiveAccount.Id, transactionModels, categories, recurringModels, accounts);

                // Replaced rather than filled, so two loads that overlap do not both add their groups.
                DateItems = await GetDateItems(_transactions);
            }
            else
                _transactions = null;

            // A null list and a list with no entries both count as empty.
            IsItemsEmpty = _transactions is null || _transactions.Count() == 0;
            IsAnySyncPending = _transactions != null && _transactions.Any(t => !t.IsSynced);
            IsAnyIncome = _transactions != null && _transactions.Any(t => t.TransactionType == TransactionType.Income);
            IsAnyExpense = _transactions != null && _transactions.Any(t => t.TransactionType == TransactionType.Expense);
            // Loan amortization entries raise the same flag as loans, so one legend entry covers
            // both types.
            IsAnyLoan = _transactions != null && _transactions.Any(t => t.TransactionType == TransactionType.Loan || t.TransactionType == TransactionType.LoanAmortization);
            IsAnyTransfer = _transactions != null && _transactions.Any(t => t.TransactionType == TransactionType.Transfer);
            // The legend is shown only when at least one of the five flags is set, so an empty
            // month hides it.
            IsLegendVisible = IsAnySyncPending || IsAnyIncome || IsAnyExpense || IsAnyLoan || IsAnyTransfer;
        }

        /// <summary>
        /// Groups transactions by the calendar day of their Date value, so entries on the same
        /// day share one day group whatever their time of day.
        /// </summary>
        async Task<ObservableRangeCollection<Grouping<DateTime, TransactionItemViewModel>>> GetDateItems(IEnumerable<TransactionItemViewModel> transactions)
        {
            var items = new ObservableRangeCollection<Grouping<DateTime, TransactionItemViewModel>>();
            var dateItems = new ObservableRangeCollection<TransactionItemViewModel>();
            // The items are first copied into a separate collection, and the grouping below reads
            // from that copy.
            dateItems.AddRange(transactions, NotifyCollectionChangedAction.Add);

            await Task.Run(() =>
            {
                // Date.Date drops the time of day, so entries at 09:00 and 18:30 on the same day
                // fall into one group.
                var dateItemsGrouped = dateItems.GroupBy(dateItem => dateItem.Date.Date)
                                                .Select(dateItemGroup => new Grouping<DateTime, TransactionItemViewModel>(dateItemGroup.Key, dateItemGroup));

                // On UWP the day groups are ordered oldest first, and on every other platform
                // newest first.
                items = Device.RuntimePlatform == "UWP" ? new ObservableRangeCollection<Grouping<DateTime, TransactionItemViewModel>>(dateItemsGrouped.OrderBy(s => s.Key)) 
                                                        : new ObservableRangeCollection<Grouping<DateTime, TransactionItemViewModel>>(dateItemsGrouped.OrderByDescending(s => s.Key));
            });

            return items;
        }
    }
}
