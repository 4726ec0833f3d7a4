/*
 * Filters the selected account's transactions to a date range and to the enabled categories, types
 * and remark text, then builds chart series, day-grouped list items and totals from them.
 * Initialize sets the defaults (current month, pie chart grouped by category, all three types on)
 * and then subscribes a PropertyChanged handler, which Finalize removes. LoadData fills the
 * category and loan fields that TransactionsFilterCondition and GetCategoryName read later. The
 * charts and data commands each raise IsBusy, switch CurrentPage and call DoUpdateReportData,
 * which recomputes every derived property in one pass.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Obleza.Contracts;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Obleza.Helpers;
using Obleza.Helpers.ModelHelpers;
using Obleza.Models;
using Obleza.Resources;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Obleza.Helpers.GlobalData;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Syncfusion.SfChart.XForms;

namespace Obleza.ViewModels.Tools
{
    public class ReportsViewModel : ItemsValidationViewModelBase
    {
        ReportPage _currentPage;
        DateTime _selectedDate;
        DateTime _fromDate;
        DateTime _toDate;

        IEnumerable<PeriodType> _periodTypes;
        IEnumerable<ChartType> _chartTypes;
        IEnumerable<GroupType> _groupTypes;

        IEnumerable<TransactionItemViewModel> _filteredTransactions;
        ObservableRangeCollection<Grouping<DateTime, IDateItem>> _dateItems;
        ObservableRangeCollection<CategoryItemViewModel> _categories;
        IEnumerable<RecurringItem> _loans;

        PeriodType _periodType;
        ChartType _chartType;
        GroupType _groupType;

        /// <summary>
        /// Type toggles and the remark filter, read by TransactionsFilterCondition each time the
        /// filtered query is enumerated.
        /// </summary>
        bool _isIncomeActive, _isExpenseActive, _isLoansActive, _isFilterByRemarks;
        string _filterByRemarksText;
        bool _isCategoriesToggled;

        /// <summary>
        /// Set by DoUpdateReportData from the number of points in each series and the chart type.
        /// </summary>
        double _incomeHeightRequest, _expenseHeightRequest;
        ObservableRangeCollection<ChartDataPoint> _incomeSeries, _expenseSeries;

        double _totalIncome, _totalExpense;
        bool _isAnyIncome, _isAnyExpense, _isAnyLoan, _isAnyTransfer, _isAnySyncPending, _isLegendVisible;

        protected override string PageName
        {
            get => "Reports";
        }

        public override bool ConsiderNavBar => true;

        /// <summary>
        /// Fills the picker choices: two period types, two chart types and five group types.
        /// SelectedDate is set here before the PropertyChanged handler is attached, so FromDate and
        /// ToDate are not derived from it yet. FilterByRemarksText starts as an empty string so the
        /// remark filter has text to compare against.
        /// </summary>
        public ReportsViewModel() : base(false)
        {
            IgnoreDateChange = true;
            SelectedDate = DateTime.Today;

            PeriodTypes = new List<PeriodType>
            {
                PeriodType.Month, PeriodType.Range
            };

            ChartTypes = new List<ChartType>
            {
                ChartType.Column, ChartType.Pie
            };

            GroupTypes = new List<GroupType>
            {
                GroupType.Category, GroupType.Subcategory, GroupType.Day, GroupType.Month, GroupType.Year
            };

            FilterByRemarksText = string.Empty;
        }

        public override async Task Initialize()
        {
            // Setting PeriodType to Month already derives FromDate and ToDate from SelectedDate
            // through its setter. The next two lines set the same values again. For a 30-day month
            // the range runs from day 1 at 00:00:00 to day 30 at 23:59:59.
            SelectedDate = DateTime.Today;
            PeriodType = PeriodType.Month;

            FromDate = new DateTime(SelectedDate.Year, SelectedDate.Month, 1, 0, 0, 0);
            ToDate = new DateTime(SelectedDate.Year, SelectedDate.Month, DateTime.DaysInMonth(SelectedDate.Year, SelectedDate.Month), 23, 59, 59);

            GroupType = GroupType.Category;
            ChartType = ChartType.Pie;

            IsIncomeActive = true;
            IsExpenseActive = true;
            IsLoansActive = true;

            // Attached only after the defaults above are set, so those assignments do not reach
            // the handler. Each Initialize adds one subscription, so Finalize has to run between
            // two Initialize calls or the handler runs twice for each change.
            PropertyChanged += ReportsViewModel_PropertyChanged;

            await base.Initialize();
        }

        public override async Task Finalize()
        {
            PropertyChanged -= ReportsViewModel_PropertyChanged;
            await base.Finalize();
        }

        #region Event Handlers

        /// <summary>
        /// A toggle of IsCategoriesToggled copies its value to every category's IsSelected. A
        /// change of SelectedDate resets the range to that month in any PeriodType, including
        /// Range.
        /// </summary>
        private void ReportsViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsCategoriesToggled))
            {
                // Select is lazy. ToList forces the lambda to run, and the lambda performs the
                // assignment, so without ToList no category would change.
                if (Categories != null)
                    Categories.Select(a => a.IsSelected = IsCategoriesToggled).ToList();
            }
            else if (e.PropertyName == nameof(SelectedDate))
            {
                // FromDate is set first. If the new month starts after the old ToDate, the
                // FromDate setter briefly moves ToDate up to it, and the next line then sets
                // ToDate to the month's end.
                FromDate = new DateTime(SelectedDate.Year, SelectedDate.Month, 1, 0, 0, 0);
                ToDate = new DateTime(SelectedDate.Year, SelectedDate.Month, DateTime.DaysInMonth(SelectedDate.Year, SelectedDate.Month), 23, 59, 59);
            }
        }

        #endregion

        #region Commands

        ICommand _goToSettingsCommand;
        /// <summary>
        /// Each command is created on first access and cached, so bindings always get the same
        /// instance.
        /// </summary>
        public ICommand GoToSettingsCommand => _goToSettingsCommand ?? (_goToSettingsCommand = new Command(DoGoToSettings));

        ICommand _goToChartsCommand;
        public ICommand GoToChartsCommand => _goToChartsCommand ?? (_goToChartsCommand = new AsyncCommand(DoGoToCharts));

        ICommand _goToDataCommand;
        public ICommand GoToDataCommand => _goToDataCommand ?? (_goToDataCommand = new AsyncCommand(DoGoToData));

        void DoGoToSettings()
        {
            CurrentPage = ReportPage.Settings;
        }

        /// <summary>
        /// Raises IsBusy and yields for 20 ms before switching to the data page and reloading.
        /// DoGoToCharts switches the page first and only then raises IsBusy.
        /// </summary>
        async Task DoGoToData()
        {
            IsBusy = true;
            await Task.Delay(20);
            CurrentPage = ReportPage.Data;
            await DoUpdateReportData();
            IsBusy = false;
        }

        async Task DoGoToCharts()
        {
            CurrentPage = ReportPage.Charts;
            IsBusy = true;
            await Task.Delay(20);
            await DoUpdateReportData();
            IsBusy = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Keeps FromDate no later than ToDate. If FromDate moves past ToDate, the backing field
        /// _toDate is set to the same instant and ToDate's change is raised directly, without going
        /// through the ToDate setter and its own check.
        /// </summary>
        public DateTime FromDate
        {
            get => _fromDate;
            set
            {
                SetProperty(ref _fromDate, value);
                if (_fromDate > _toDate)
                {
                    _toDate = _fromDate; OnPropertyChanged(nameof(ToDate));
                }
            }
        }

        /// <summary>
        /// Mirror of FromDate: a ToDate earlier than FromDate pulls _fromDate back to the same
        /// instant.
        /// </summary>
        public DateTime ToDate
        {
            get => _toDate;
            set
            {
                SetProperty(ref _toDate, value);
                if (_fromDate > _toDate)
                {
                    _fromDate = _toDate; OnPropertyChanged(nameof(FromDate));
                }
            }
        }

        public ObservableRangeCollection<Grouping<DateTime, IDateItem>> DateItems { get => _dateItems; set => SetProperty(ref _dateItems, value); }
        public ReportPage CurrentPage { get => _currentPage; set => SetProperty(ref _currentPage, value); }
        public ObservableRangeCollection<CategoryItemViewModel> Categories { get => _categories; set => SetProperty(ref _categories, value); }

        public IEnumerable<PeriodType> PeriodTypes { get => _periodTypes; set => SetProperty(ref _periodTypes, value); }
        /// <summary>
        /// Switching to Month resets the range to SelectedDate's whole month. Switching to Range
        /// keeps the current FromDate and ToDate for the user to edit. IsRangeSelected is raised on
        /// every set because it is derived from this value.
        /// </summary>
        public PeriodType PeriodType
        {
            get => _periodType;
            set
            {
                SetProperty(ref _periodType, value);
                OnPropertyChanged(nameof(IsRangeSelected));

                if (_periodType == PeriodType.Month)
                {
                    // FromDate is set before ToDate. Whatever clamping happens in between, the
                    // result is the first second through the last second of the month.
                    FromDate = new DateTime(SelectedDate.Year, SelectedDate.Month, 1, 0, 0, 0);
                    ToDate = new DateTime(SelectedDate.Year, SelectedDate.Month, DateTime.DaysInMonth(SelectedDate.Year, SelectedDate.Month), 23, 59, 59);
                }
            }
        }
        public bool IsRangeSelected => _periodType == PeriodType.Range;

        public bool IsIncomeActive { get => _isIncomeActive; set => SetProperty(ref _isIncomeActive, value); }
        public bool IsExpenseActive { get => _isExpenseActive; set => SetProperty(ref _isExpenseActive, value); }
        public bool IsLoansActive { get => _isLoansActive; set => SetProperty(ref _isLoansActive, value); }

        public IEnumerable<ChartType> ChartTypes { get => _chartTypes; set => SetProperty(ref _chartTypes, value); }
        public IEnumerable<GroupType> GroupTypes { get => _groupTypes; set => SetProperty(ref _groupTypes, value); }

        /// <summary>
        /// IncomeTitle and ExpenseTitle are computed from this value, so both are raised whenever
        /// it is set.
        /// </summary>
        public GroupType GroupType
        {
            get => _groupType;
            set
            {
                SetProperty(ref _groupType, value);
                OnPropertyChanged(nameof(IncomeTitle));
                OnPropertyChanged(nameof(ExpenseTitle));
            }
        }

        public ChartType ChartType { get => _chartType; set => SetProperty(ref _chartType, value); }

        /// <summary>
        /// For example, Category grouping gives the income string, a space, then the result of
        /// GetGroupString, which is the "by" string, a space and the category string.
        /// </summary>
        public string IncomeTitle => AppResources.IncomeString + " " + GetGroupString(_groupType);
        public string ExpenseTitle => AppResources.ExpenseString + " " + GetGroupString(_groupType);

        public bool IsFilterByRemarks { get => _isFilterByRemarks; set => SetProperty(ref _isFilterByRemarks, value); }
        public string FilterByRemarksText { get => _filterByRemarksText; set => SetProperty(ref _filterByRemarksText, value); }

        public bool IsCategoriesToggled
        {
            get => _isCategoriesToggled;
            set => SetProperty(ref _isCategoriesToggled, value);
        }

        public double IncomeHeightRequest { get => _incomeHeightRequest; set => SetProperty(ref _incomeHeightRequest, value); }
        public double ExpenseHeightRequest { get => _expenseHeightRequest; set => SetProperty(ref _expenseHeightRequest, value); }

        public ObservableRangeCollection<ChartDataPoint> IncomeSeries
        {
            get => _incomeSeries;
            set => SetProperty(ref _incomeSeries, value);
        }

        public ObservableRangeCollection<ChartDataPoint> ExpenseSeries
        {
            get => _expenseSeries;
            set => SetProperty(ref _expenseSeries, value);
        }

        /// <summary>
        /// TotalBalance is derived from this value, so its change is raised as well. TotalExpense
        /// does the same.
        /// </summary>
        public double TotalIncome
        {
            get => _totalIncome;
            set
            {
                SetProperty(ref _totalIncome, value);
                OnPropertyChanged(nameof(TotalBalance));
            }
        }
        public double TotalExpense
        {
            get => _totalExpense;
            set
            {
                SetProperty(ref _totalExpense, value);
                OnPropertyChanged(nameof(TotalBalance));
            }
        }
        /// <summary>
        /// Income minus expense. With totals of 1200 and 900 the balance is 300; it is negative
        /// when expenses exceed income.
        /// </summary>
        public double TotalBalance => _totalIncome - _totalExpense;

        public bool IsLegendVisible { get => _isLegendVisible; set => SetProperty(ref _isLegendVisible, value); }

        public bool IsAnyIncome { get => _isAnyIncome; set => SetProperty(ref _isAnyIncome, value); }
        public bool IsAnyExpense { get => _isAnyExpense; set => SetProperty(ref _isAnyExpense, value); }
        public bool IsAnySyncPending { get => _isAnySyncPending; set => SetProperty(ref _isAnySyncPending, value); }
        public bool IsAnyLoan { get => _isAnyLoan; set => SetProperty(ref _isAnyLoan, value); }
        public bool IsAnyTransfer { get => _isAnyTransfer; set => SetProperty(ref _isAnyTransfer, value); }

        /// <summary>
        /// Re-enumerates the filtered query on each read and counts only the Expense type, so a
        /// range holding only loans leaves this true.
        /// </summary>
        public bool IsExpenseEmpty => _filteredTransactions == null || !(_filteredTransactions.Any(t => t.TransactionType == TransactionType.Expense));
        public bool IsIncomeEmpty => _filteredTransactions == null || !(_filteredTransactions.Any(t => t.TransactionType == TransactionType.Income));
        #endregion

        #region Methods

        /// <summary>
        /// Returns early, leaving Categories and _loans unchanged, when no account is selected.
        /// </summary>
        protected override async Task LoadData()
        {
            await base.LoadData();

            if (Obleza.Helpers.GlobalData.AccountSelector == null || Obleza.Helpers.GlobalData.AccountSelector.Account == null)
                return;

            int accountId = Obleza.Helpers.GlobalData.AccountSelector.Account.Id;
            // true is passed as GetCategories' first argument, and the result is turned into item
            // view models that carry IsSelected.
            var categories = (await Obleza.Helpers.GlobalData.DatabaseService.GetCategories(true, accountId)).GetCategoryViewModels();
            Categories = new ObservableRangeCollection<CategoryItemViewModel>(categories);
            _loans = await Obleza.Helpers.GlobalData.DatabaseService.GetLoans(accountId);
            // Every category starts selected. The loop below sets IsSelected directly, so the
            // selection does not depend on whether the PropertyChanged handler is attached when
            // LoadData runs.
            IsCategoriesToggled = true;

            if (Categories != null)
                Categories.Select(a => a.IsSelected = IsCategoriesToggled).ToList();
        }

        /// <summary>
        /// Gives the "by …" suffix for the chart titles. Any group type not listed returns an empty
        /// string.
        /// </summary>
        string GetGroupString(GroupType groupType)
        {
            string result = string.Empty;

            switch (groupType)
            {
                case GroupType.Category:
                    result = AppResources.ByString + " " + AppResources.CategoryString;
                    break;
                case GroupType.Subcategory:
                    result = AppResources.ByString + " " + AppResources.SubCategoryString;
                    break;
                case GroupType.Month:
                    result = AppResources.ByString + " " + AppResources.MonthString;
                    break;
                case GroupType.Day:
                    result = AppResources.ByString + " " + AppResources.DayString;
                    break;
                case GroupType.Year:
                    result = AppResources.ByString + " " + AppResources.YearString;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Groups the filtered transactions on a worker thread and sums Amount per group into one
        /// chart point each. Category and Subcategory group on their group ids and name the point
        /// through GetCategoryName. Day uses the culture's short date pattern as the label. Month
        /// and Year group on formatted strings, so every day in a month or year falls into a single
        /// point.
        /// </summary>
        async Task<ObservableRangeCollection<ChartDataPoint>> GetSeries(IEnumerable<TransactionItemViewModel> transactions, TransactionType transactionType, GroupType groupType)
        {
            var itemSeries = new ObservableRangeCollection<ChartDataPoint>();

            await Task.Run(() =>
            {
                IEnumerable<ChartDataPoint> allSeries = null;

                switch (groupType)
                {
                    case GroupType.Category:
                        allSeries = transactions
                            .Where(t => FilterByTransactionType(transactionType, t.TransactionType))
                            .GroupBy(t => t.IDCategoryGroup)
                            .Select(grouping => new ChartDataPoint(GetCategoryName(grouping.Key), grouping.Sum(t => t.Amount)));
                        break;
                    case GroupType.Subcategory:
                        allSeries = transactions
                            .Where(t => FilterByTransactionType(transactionType, t.TransactionType))
                            .GroupBy(t => t.IDSubCategoryGroup)
                            .Select(grouping => new ChartDataPoint(GetCategoryName(grouping.Key), grouping.Sum(t => t.Amount)));
                        break;
                    case GroupType.Day:
                        allSeries = transactions
                            .Where(t => FilterByTransactionType(transactionType, t.TransactionType))
                            .GroupBy(t => t.Date.Date)
                            .Select(grouping => new ChartDataPoint(grouping.Key.ToString(System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern), grouping.Sum(t => t.Amount)));
                        break;
                    case GroupType.Month:
                        allSeries = transactions
                            .Where(t => FilterByTransactionType(transactionType, t.TransactionType))
                            .GroupBy(t => t.Date.ToString("MMMM yyyy"))
                            .Select(grouping => new ChartDataPoint(grouping.Key, grouping.Sum(t => t.Amount)));
                        break;
                    case GroupType.Year:
                        allSeries = transactions
                            .Where(t => FilterByTransactionType(transactionType, t.TransactionType))
                            .GroupBy(t => t.Date.ToString("yyyy"))
                            .Select(grouping => new ChartDataPoint(grouping.Key, grouping.Sum(t => t.Amount)));
                        break;
                }

                // allSeries stays null only for a group type without a case, and an empty
                // collection is then returned.
                if (allSeries != null)
                {
                    // Pie points are ordered by value, largest first. Column points are ordered by
                    // their label, and for Month labels the order is by text, not by calendar.
                    // With "March …" and "June …", for example, descending text order puts March
                    // before June.
                    if (_chartType == ChartType.Pie)
                        itemSeries = new ObservableRangeCollection<ChartDataPoint>(allSeries.OrderByDescending(g => g.YValue));
                    else
                        itemSeries = new ObservableRangeCollection<ChartDataPoint>(allSeries.OrderByDescending(g => g.XValue));
                }
            });

            return itemSeries;
        }

        /// <summary>
        /// A request for Expense also accepts the Loan and LoanAmortization types, so the expense
        /// chart includes loans. Transfer matches neither request, and any other requested type
        /// returns false.
        /// </summary>
        bool FilterByTransactionType(TransactionType requested, TransactionType itemType)
        {
            if (requested == TransactionType.Income && itemType == TransactionType.Income)
                return true;

            if (requested == TransactionType.Expense)
            {
                if (itemType == TransactionType.Expense || itemType == TransactionType.Loan || itemType == TransactionType.LoanAmortization)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Maps a group id to a label. Constants.LoanGroupID is checked first and gives the loans
        /// string. 0 gives the transfer string. A positive id looks up a category in _categories. A
        /// negative id is a loan whose Id is the id negated, so -7 resolves to loan 7. Any
        /// unmatched id gives an empty string.
        /// </summary>
        string GetCategoryName(int idCategory)
        {
            string categoryName = string.Empty;

            if (idCategory == Constants.LoanGroupID)
            {
                categoryName = AppResources.LoansString;
            }
            else if (idCategory == 0)
            {
                categoryName = AppResources.TransferString;
            }
            else if (idCategory > 0)
            {
                var category = _categories.FirstOrDefault(c => c.Id == idCategory);
                if (category != null)
                    categoryName = category.Name;
            }
            else if (idCategory < 0 && _loans != null)
            {
                var loan = _loans.FirstOrDefault(c => c.Id == idCategory * -1);
                if (loan != null)
                    categoryName = loan.LoanName;
            }

            return categoryName;
        }

        /// <summary>
        /// Copies the transactions into an IDateItem collection on the calling thread, which
        /// enumerates the filtered query once, then groups them by calendar day on a worker thread.
        /// </summary>
        async Task<ObservableRangeCollection<Grouping<DateTime, IDateItem>>> GetDateItems(IEnumerable<TransactionItemViewModel> transactions)
        {
            var items = new ObservableRangeCollection<Grouping<DateTime, IDateItem>>();
            var dateItems = new ObservableRangeCollection<IDateItem>();

            dateItems.AddRange(transactions, NotifyCollectionChangedAction.Add);

            await Task.Run(() =>
            {
                var dateGroups = dateItems
                .GroupBy(dateItem => dateItem.Date.Date)
                .Select(dateItemGroup => new Grouping<DateTime, IDateItem>(dateItemGroup.Key, dateItemGroup));

                // Day groups are ordered oldest first on UWP and newest first on every other
                // platform.
                if (Device.RuntimePlatform == "UWP")
                    items = new ObservableRangeCollection<Grouping<DateTime, IDateItem>>(dateGroups.OrderBy(s => s.Key));
                else
                    items = new ObservableRangeCollection<Grouping<DateTime, IDateItem>>(dateGroups.OrderByDescending(s => s.Key));
            });

            return items;
        }

        /// <summary>
        /// A transaction first has to belong to a selected category or carry a positive
        /// RecurringId; recurring items pass no matter which categories are selected. If
        /// _categories is null, only recurring items pass. It then has to be of an active type, so
        /// Transfer never passes. Last, the remark filter, when on, applies a case-insensitive
        /// substring test.
        /// </summary>
        bool TransactionsFilterCondition(TransactionItemViewModel transaction)
        {
            if ((_categories == null || !_categories.Any(c => c.IsSelected && c.Id == transaction.CategoryId)) && (transaction.RecurringId == null || transaction.RecurringId <= 0))
                return false;

            if ((transaction.TransactionType == TransactionType.Income && IsIncomeActive) ||
                (transaction.TransactionType == TransactionType.Expense && IsExpenseActive) ||
                ((transaction.TransactionType == TransactionType.Loan || transaction.TransactionType == TransactionType.LoanAmortization) && IsLoansActive))
            {
                if (IsFilterByRemarks)
                {
                    // When both the search text and the remark are empty, the transaction passes.
                    // An empty search text with a non-empty remark also passes, because
                    // Contains("") is true. A non-empty search against a null remark fails.
                    // Searching "rent" matches the remark "Monthly RENT".
                    if (!string.IsNullOrEmpty(FilterByRemarksText) || !string.IsNullOrEmpty(transaction.Remarks))
                        return transaction.Remarks != null && transaction.Remarks.ToUpper().Contains(FilterByRemarksText.ToUpper());
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds every report property from the database for the current range. Transactions are
        /// read for the selector's account, while categories and recurrings are read for
        /// GlobalData.ActiveAccount.
        /// </summary>
        async Task DoUpdateReportData()
        {
            if (Obleza.Helpers.GlobalData.AccountSelector.Account == null)
                return;

            int accountId = Obleza.Helpers.GlobalData.AccountSelector.Account.Id;

            var accounts = await Obleza.Helpers.GlobalData.DatabaseService.GetAccounts(true);
            var transactionModels = await Obleza.Helpers.GlobalData.DatabaseService.GetTransactions(accountId, FromDate, ToDate);
            var categories = await Obleza.Helpers.GlobalData.DatabaseService.GetCategories(true, Obleza.Helpers.GlobalData.ActiveAccount.Id);
            var recurrings = await Obleza.Helpers.GlobalData.DatabaseService.GetRecurrings(Obleza.Helpers.GlobalData.ActiveAccount.Id);
            var allTransactions = await TransactionsHelper.GetTransactionViewModels(accountId, transactionModels, categories, recurrings, accounts);

            // Where is deferred, so _filteredTransactions is a query, not a list. Each Any, Count
            // or Sum below and each IsExpenseEmpty or IsIncomeEmpty read runs
            // TransactionsFilterCondition again, using whatever toggles and category selection
            // hold at that moment.
            _filteredTransactions = allTransactions.Where(TransactionsFilterCondition);

            DateItems = await GetDateItems(_filteredTransactions);

            // When income is off, IncomeSeries and its height keep the values from the previous
            // update.
            if (IsIncomeActive)
            {
                // Pie ordering inside GetSeries depends on _chartType, so the chart type must be
                // set before this update runs.
                IncomeSeries = await GetSeries(_filteredTransactions, TransactionType.Income, _groupType);

                if (_chartType == ChartType.Column)
                {
                    // A column chart grows by 30 units per point on UWP and 15 elsewhere, on top
                    // of 60; eight points give 300 or 180. A pie chart uses 360 plus 12 per point,
                    // so eight points give 456.
                    if (Device.RuntimePlatform == "UWP")
                        IncomeHeightRequest = 60 + (IncomeSeries.Count * 30);
                    else
                        IncomeHeightRequest = 60 + (IncomeSeries.Count * 15);
                }
                else
                    IncomeHeightRequest = 360 + (IncomeSeries.Count * 12);
            }

            // Both toggles lead here because an Expense request in GetSeries also takes loan and
            // amortization transactions.
            if (IsExpenseActive || IsLoansActive)
            {
                ExpenseSeries = await GetSeries(_filteredTransactions, TransactionType.Expense, _groupType);

                if (_chartType == ChartType.Column)
                {
                    if (Device.RuntimePlatform == "UWP")
                        ExpenseHeightRequest = 60 + (ExpenseSeries.Count * 30);
                    else
                        ExpenseHeightRequest = 60 + (ExpenseSeries.Count * 15);
                }
                else
                    ExpenseHeightRequest = 360 + (ExpenseSeries.Count * 12);
            }

            // These two are computed properties with no setter, so their change has to be raised
            // by hand after the filtered query is replaced.
            OnPropertyChanged(nameof(IsIncomeEmpty));
            OnPropertyChanged(nameof(IsExpenseEmpty));

            IsAnySyncPending = _filteredTransactions != null && _filteredTransactions.Any(t => !t.IsSynced);
            IsAnyIncome = _filteredTransactions != null && _filteredTransactions.Any(t => t.TransactionType == TransactionType.Income);
            IsAnyExpense = _filteredTransactions != null && _filteredTransactions.Any(t => t.TransactionType == TransactionType.Expense);
            IsAnyLoan = _filteredTransactions != null && _filteredTransactions.Any(t => t.TransactionType == TransactionType.Loan || t.TransactionType == TransactionType.LoanAmortization);
            IsAnyTransfer = _filteredTransactions != null && _filteredTransactions.Any(t => t.TransactionType == TransactionType.Transfer);
            // Count() enumerates and re-filters the whole query once more.
            IsItemsEmpty = _filteredTransactions == null || _filteredTransactions.Count() == 0;

            OnPropertyChanged(nameof(IsItemsEmpty));

            // Totals use the filtered set, so a type that is turned off adds 0. Expense includes
            // loans and amortizations, matching the expense series. Transfers count in neither
            // total.
            TotalIncome = _filteredTransactions.Where(t => t.TransactionType == TransactionType.Income).Sum(f => f.Amount);
            TotalExpense = _filteredTransactions.Where(t => t.TransactionType == TransactionType.Expense || t.TransactionType == TransactionType.Loan || t.TransactionType == TransactionType.LoanAmortization).Sum(f => f.Amount);
        }

        #endregion
    }
}
