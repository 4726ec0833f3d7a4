/*
 * Builds the data behind a summary dashboard tab for the selected account and month: a daily
 * balance chart, budget cards, monthly and year-to-date totals with optional forecast, and
 * top-five category breakdowns for income and expense. LoadData is the entry point. It clears the
 * bound collections, reads categories, recurrings, accounts, transactions and budgets through
 * GlobalData.DatabaseService, turns them into view models through the helper classes, and hands
 * them on to GetSummaryDataAsync. That method fills one SummaryItem, and the category-series
 * helpers group transactions on a worker thread. The navigation methods read the grouped results
 * later, so they depend on Summary having been filled by LoadData.
 */
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Helpers.ModelHelpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Serilog;
using Syncfusion.SfChart.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.Tabs
{
    public class SummaryViewModel : DashboardViewModel
    {
        /// <summary>
        /// Replaced, not refilled, by LoadData, with the colour list returned from BalanceHelper
        /// next to the chart points.
        /// </summary>
        private ObservableRangeCollection<Color> _balanceColors;
        private ObservableRangeCollection<ChartDataPoint> _balanceEvolutionSeries;
        /// <summary>
        /// Cleared and refilled in place by LoadData, unlike the two chart collections above, which
        /// are swapped for new instances.
        /// </summary>
        private ObservableRangeCollection<BudgetItemViewModel> _budgets;
        private SummaryItem _summaryItem;
        private bool isLoadingBalanceEvolution;
        private bool _isBudgetsEmpty;
        private ICommand _addBudgetCommand;
        private ICommand _navigateToBudgetDetailCommand;

        protected override string PageName => "Summary";

        public override double? BottomMargin => null;

        public SummaryViewModel() : base(true)
        {
            _balanceColors = new ObservableRangeCollection<Color>();
            _balanceEvolutionSeries = new ObservableRangeCollection<ChartDataPoint>();
            _budgets = new ObservableRangeCollection<BudgetItemViewModel>();
        }

        /// <summary>
        /// Read straight from GlobalData each time and raises no change notice of its own, so
        /// LoadData raises one for it on every reload.
        /// </summary>
        public bool IsForecastEnabled => GlobalData.IsForecastEnabled;

        public bool IsBudgetsEmpty { get => _isBudgetsEmpty; set => SetProperty(ref _isBudgetsEmpty, value, nameof(IsBudgetsEmpty)); }

        public bool IsLoadingBalanceEvolution { get => isLoadingBalanceEvolution; set => SetProperty(ref isLoadingBalanceEvolution, value, nameof(IsLoadingBalanceEvolution)); }

        public SummaryItem Summary { get => _summaryItem; set => SetProperty(ref _summaryItem, value, nameof(Summary)); }

        public ObservableRangeCollection<Color> BalanceColors { get => _balanceColors; set => SetProperty(ref _balanceColors, value, nameof(BalanceColors)); }

        public ObservableRangeCollection<ChartDataPoint> BalanceEvolutionSeries { get => _balanceEvolutionSeries; set => SetProperty(ref _balanceEvolutionSeries, value, nameof(BalanceEvolutionSeries)); }

        public ObservableRangeCollection<BudgetItemViewModel> Budgets { get => _budgets; set => SetProperty(ref _budgets, value, nameof(Budgets)); }

        /// <summary>
        /// Created on first access and cached, so bindings always receive the same command
        /// instance.
        /// </summary>
        public ICommand AddBudgetCommand => _addBudgetCommand ?? (_addBudgetCommand = new AsyncCommand(DoAddBudget));

        public ICommand NavigateToBudgetDetailCommand => _navigateToBudgetDetailCommand ?? (_navigateToBudgetDetailCommand = new AsyncCommand<BudgetItemViewModel>(DoNavigateToBudgetDetail));

        /// <summary>
        /// Sets IsBusy, waits 20 ms, then navigates to the budget edition route with no query
        /// parameters.
        /// </summary>
        private async Task DoAddBudget()
        {
            IsBusy = true;

            await Task.Delay(20);

            var route = "BudgetEditionPage";
            await Shell.Current.GoToAsync(route);
        }

        /// <summary>
        /// Passes the budget's Id as a query parameter; a null budget throws on budget.Id before
        /// any navigation happens.
        /// </summary>
        private async Task DoNavigateToBudgetDetail(BudgetItemViewModel budget)
        {
            IsBusy = true;

            await Task.Delay(20);

            var route = $"ChartItemsDetailPage?BudgetIdString={budget.Id}";
            await Shell.Current.GoToAsync(route);
        }

        /// <summary>
        /// Runs the base load first, then rebuilds everything on this tab. Nothing past the clears
        /// runs unless an account is selected, so with no account the tab shows empty collections
        /// while keeping the previous Summary.
        /// </summary>
        protected override async Task LoadData()
        {
            await base.LoadData();

            BalanceColors.Clear();
            BalanceEvolutionSeries.Clear();
            Budgets.Clear();
            OnPropertyChanged(nameof(IsForecastEnabled));

            // Both checks are needed: the selector itself and its Account can each be null.
            if (!(GlobalData.AccountSelector is null) && GlobalData.AccountSelector.Account != null)
            {
                var accountId = GlobalData.AccountSelector.Account.Id;
                // Any exception is logged by message only and ends the load early. Anything
                // already assigned, such as the chart series, stays shown, and Summary keeps its
                // previous value.
                try
                {
                    // DATA
                    var monthDateInitial = new DateTime(SelectedDate.Year, SelectedDate.Month, 1, 0, 0, 0);
                    // The final bound is the last day of the selected month at 23:59:59, taken
                    // from DaysInMonth. For a 30-day month it is day 30, so transactions on the
                    // final evening are still inside the range.
                    var monthDateFinal = new DateTime(SelectedDate.Year, SelectedDate.Month, DateTime.DaysInMonth(SelectedDate.Year, SelectedDate.Month), 23, 59, 59);
                    var categoryItems = await GlobalData.DatabaseService.GetCategories(true, accountId);
                    var recurringItems = await GlobalData.DatabaseService.GetRecurrings(accountId);
                    var accounts = await GlobalData.DatabaseService.GetAccounts(true);
                    var categories = CategoriesHelper.GetCategoryViewModels(categoryItems);
                    // The recurrings built here are reused three ways: for the balance evolution,
                    // for the pending totals in GetSummaryDataAsync and, through categories, for
                    // naming chart groups.
                    var monthRecurrings = await RecurringsHelper.GetMonthRecurringViewModels(accountId, SelectedDate, false, categories);
                    var transactionItems = await GlobalData.DatabaseService.GetTransactions(accountId, monthDateInitial, monthDateFinal);
                    // Transactions become view models using the raw category and recurring items
                    // plus all accounts fetched above, so those three queries must finish first.
                    var transactions = await TransactionsHelper.GetTransactionViewModels(accountId, transactionItems, categoryItems, recurringItems, accounts);

                     //CHART
                    var evolutionData = await GlobalData.DatabaseService.GetBalanceEvolution(monthDateInitial, monthDateFinal, accountId, monthRecurrings, transactions);
                    var evolutionPoints = await BalanceHelper.GetMonthBalanceEvolution(SelectedDate, evolutionData);
                    // Assigning new collections raises property-changed notices through
                    // SetProperty, so the chart rebinds to the new points and colours together.
                    BalanceEvolutionSeries = evolutionPoints.ChartPoints;
                    BalanceColors = evolutionPoints.BalanceColors;

                    // BUDGETS
                    var budgetItems = await GlobalData.DatabaseService.GetBudgets(accountId);
                    // Budget view models are computed up to SelectedDate and also passed on to
                    // GetSummaryDataAsync for the remaining-budget total.
                    var budgetViews = await BudgetsHelper.GetBudgetsToDateViewModels(budgetItems, categoryItems, SelectedDate);
                    Budgets.AddRange(budgetViews);
                    // Derived after AddRange so the empty-state flag matches what the list now
                    // shows.
                    IsBudgetsEmpty = Budgets is null || Budgets.Count == 0;

                    // SUMMARY
                    Summary = await GetSummaryDataAsync(accountId, GlobalData.SelectedDate, monthRecurrings, categories, transactions, budgetViews);

                    categoryItems = null;
                    recurringItems = null;
                    accounts = null;
                    categories = null;
                    monthRecurrings = null;
                    transactions = null;
                }
                catch (Exception ex)
                {
                    Log.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// Builds one SummaryItem from database totals and the view models that LoadData has
        /// already loaded. On an exception it returns the item with whatever fields were filled
        /// before the failure, never null. For example, actual income 1000 and expense 600 give a
        /// 400 actual balance. Pending income 200, pending recurring expense 150 and remaining
        /// budget 50 give forecast expense 200, forecast balance 0 and total balance 400.
        /// </summary>
        private async Task<SummaryItem> GetSummaryDataAsync(
            int accountId,
            DateTime date,
            IEnumerable<RecurringItemViewModel> monthRecurrings,
            IEnumerable<CategoryItemViewModel> categories,
            IEnumerable<TransactionItemViewModel> transactions,
            IEnumerable<BudgetItemViewModel> budgets)
        {
            var summaryData = new SummaryItem();

            try
            {
                summaryData.MonthActualIncome = await GlobalData.DatabaseService.GetMonthTotalAsync(date, TransactionType.Income, accountId);
                summaryData.MonthActualExpense = await GlobalData.DatabaseService.GetMonthTotalAsync(date, TransactionType.Expense, accountId);
                summaryData.MonthActualBalance = summaryData.MonthActualIncome - summaryData.MonthActualExpense;

                var initialYearDate = new DateTime(date.Year, 1, 1, 0, 0, 0);
                // Year-to-date runs from January 1 to the end of the selected month, not to the
                // end of the year, so later months are left out.
                var finalYearDate = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month), 23, 59, 59);

                summaryData.YearIncome = await GlobalData.DatabaseService.GetDateRangeTotalAsync(initialYearDate, finalYearDate, TransactionType.Income, accountId);
                summaryData.YearExpense = await GlobalData.DatabaseService.GetDateRangeTotalAsync(initialYearDate, finalYearDate, TransactionType.Expense, accountId);
                summaryData.YearBalance = summaryData.YearIncome - summaryData.YearExpense;

                var monthEndDate = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month), 23, 59, 59);
                // Only unpaid income recurrings of reminder type count as pending income; their
                // estimated amounts are summed.
                var recurringsPendingIncome = monthRecurrings.Where(r => r.RecurringType == RecurringType.Reminder
                        && r.TransactionType == TransactionType.Income && !r.IsPaid).Sum(r => r.EstimatedAmount);
                // The window for future income transactions starts tomorrow, whatever month is
                // selected, and ends at the selected month's last second.
                var transactionsPendingIncome = await GlobalData.DatabaseService.GetDateRangeTotalAsync(DateTime.Today.AddDays(1), monthEndDate, TransactionType.Income, accountId);
                summaryData.MonthPendingRecurringIncome = recurringsPendingIncome + transactionsPendingIncome;

                // The parentheses make every unpaid loan count as pending expense, whatever its
                // TransactionType. Unpaid non-loan expense recurrings count whether or not they
                // are reminders. The income sum above only takes reminders.
                var recurringsPendingExpense = monthRecurrings.Where(r => (r.RecurringType == RecurringType.Loan || r.TransactionType == TransactionType.Expense) && !r.IsPaid).Sum(r => r.EstimatedAmount);
                var transactionsPendingExpense = await GlobalData.DatabaseService.GetDateRangeTotalAsync(DateTime.Today.AddDays(1), monthEndDate, TransactionType.Expense, accountId);
                summaryData.MonthPendingRecurringExpense = recurringsPendingExpense + transactionsPendingExpense;

                // Each budget reports what is left of it for the month of date; the sum becomes
                // pending budget expense.
                summaryData.MonthPendingBudgetExpense = budgets.Sum(b => b.GetMonthRemainingBudget(date));

                summaryData.MonthForecastIncome = summaryData.MonthPendingRecurringIncome;
                // Forecast expense adds remaining budget on top of pending recurring and dated
                // expense, while forecast income has no budget part.
                summaryData.MonthForecastExpense = summaryData.MonthPendingRecurringExpense + summaryData.MonthPendingBudgetExpense;
                summaryData.MonthForecastBalance = summaryData.MonthForecastIncome - summaryData.MonthForecastExpense;
                // Total balance combines what has already happened with what is still expected in
                // the month.
                summaryData.MonthTotalBalance = summaryData.MonthActualBalance + summaryData.MonthForecastBalance;

                // The Actual point is always present; the Pending point is appended only when
                // forecasting is on, so these series have one or two points.
                summaryData.IncomeSeries = new ObservableRangeCollection<ChartDataPoint>
                {
                    new ChartDataPoint(AppResources.ActualString, summaryData.MonthActualIncome),
                };

                if (GlobalData.IsForecastEnabled)
                {
                    summaryData.IncomeSeries.Add(new ChartDataPoint(AppResources.PendingString, summaryData.MonthForecastIncome));
                }

                summaryData.ExpenseSeries = new ObservableRangeCollection<ChartDataPoint>
                {
                    new ChartDataPoint(AppResources.ActualString, summaryData.MonthActualExpense)
                };

                if (GlobalData.IsForecastEnabled)
                {
                    summaryData.ExpenseSeries.Add(new ChartDataPoint(AppResources.PendingString, summaryData.MonthForecastExpense));
                }

                // Year series hold a single point labelled with the four-digit year of date.
                summaryData.YearIncomeSeries = new ObservableRangeCollection<ChartDataPoint>
                {
                    new ChartDataPoint(date.ToString("yyyy"), summaryData.YearIncome)
                };
                summaryData.YearExpenseSeries = new ObservableRangeCollection<ChartDataPoint>
                {
                    new ChartDataPoint(date.ToString("yyyy"), summaryData.YearExpense)
                };

                summaryData.IncomeCategorySeries = await GetIncomeCategorySeries(transactions, categories);
                summaryData.ExpenseCategorySeries = await GetExpenseCategorySeries(transactions, categories);

                // A category chart counts as empty when no transaction fell into any group, which
                // drives the empty-state flags.
                summaryData.IsIncomeEmpty = summaryData.IncomeCategorySeries is null || summaryData.IncomeCategorySeries.DataPoints.Count == 0;
                summaryData.IsExpenseEmpty = summaryData.ExpenseCategorySeries is null || summaryData.ExpenseCategorySeries.DataPoints.Count == 0;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }

            return summaryData;
        }

        /// <summary>
        /// Groups income transactions that have a category by CategoryId and orders the groups by
        /// total amount, largest first. The first five become their own groups, and all the rest
        /// merge into one group with id -2. For example, seven income categories yield five groups
        /// plus an Others group holding the transactions of the sixth and seventh, so six chart
        /// points. Exactly five categories yield no Others group.
        /// </summary>
        private static async Task<CategorySeriesItem> GetIncomeCategorySeries(IEnumerable<TransactionItemViewModel> transactions, IEnumerable<CategoryItemViewModel> categories)
        {
            var incomeCategorySeriesItem = new CategorySeriesItem();

            var incomeCategorySeries = new ObservableRangeCollection<ChartDataPoint>();

            var top5Groups = new ObservableRangeCollection<CategoryTransactionsItem>();

            // The grouping runs on a worker thread. ConfigureAwait(true) resumes on the captured
            // context, so the caller goes on to set bound properties from there.
            await Task.Run(() =>
            {
                // This is a lazy query, so Take, Count and Skip below each enumerate and regroup
                // the transactions again. Because the ordering is stable, groups with equal totals
                // keep their first-seen order.
                var categoryTransactions = transactions
                    .Where(t => t.CategoryId.HasValue && t.TransactionType == TransactionType.Income)
                    .GroupBy(t => t.CategoryId)
                    .OrderByDescending(c => c.Sum(t => t.Amount));

                // g.Key.Value is safe here because transactions without a category were filtered
                // out above.
                top5Groups = new ObservableRangeCollection<CategoryTransactionsItem>(categoryTransactions.Take(5)
                    .Select(g => new CategoryTransactionsItem(
                        g.Key.Value,
                        new ObservableRangeCollection<TransactionItemViewModel>(g.ToList()))));

                if (categoryTransactions.Count() > 5)
                {
                    var groupOthersData = new ObservableRangeCollection<TransactionItemViewModel>();
                    foreach (var group in categoryTransactions.Skip(5))
                    {
                        foreach (var child in group)
                        {
                            groupOthersData.Add(child);
                        }
                    }

                    var groupOthers = new CategoryTransactionsItem(-2, groupOthersData);

                    top5Groups.Add(groupOthers);
                }

                // Data points and TransactionGroups are built from the same top5Groups list in the
                // same order. NavigateToCategoryDetail relies on this, using a chart point's index
                // to find its group.
                incomeCategorySeries = new ObservableRangeCollection<ChartDataPoint>(top5Groups
                    .Select(g => new ChartDataPoint(GetCategoryName(g.CategoryId, categories), g.Transactions.Sum(t => t.Amount))));

            }).ConfigureAwait(true);

            incomeCategorySeriesItem.DataPoints = incomeCategorySeries;
            incomeCategorySeriesItem.TransactionGroups = top5Groups;

            return incomeCategorySeriesItem;
        }

        /// <summary>
        /// Maps the group ids used by the series builders to labels: -2 is the merged Others group
        /// and -3 holds uncategorised expense groups. Any other id is looked up among categories,
        /// and an id not found there gives an empty string.
        /// </summary>
        private static string GetCategoryName(int categoryId, IEnumerable<CategoryItemViewModel> categories)
        {
            var categoryName = string.Empty;

            if (categoryId == -2)
            {
                categoryName = AppResources.OthersString;
            }
            else if (categoryId == -3)
            {
                categoryName = AppResources.LoansString;
            }
            else
            {
                var category = categories.FirstOrDefault(c => c.Id == categoryId);
                if (category != null)
                {
                    categoryName = category.Name;
                }
            }
            return categoryName;
        }

        /// <summary>
        /// Works like the income version, but it takes Expense, Loan and LoanAmortization
        /// transactions and keeps those without a category. They group under a null key, which
        /// becomes id -3 and so the Loans label.
        /// </summary>
        private static async Task<CategorySeriesItem> GetExpenseCategorySeries(IEnumerable<TransactionItemViewModel> transactions, IEnumerable<CategoryItemViewModel> categories)
        {
            var expenseCategorySeriesItem = new CategorySeriesItem();

            var expenseCategorySeries = new ObservableRangeCollection<ChartDataPoint>();

            var top5Groups = new ObservableRangeCollection<CategoryTransactionsItem>();

            await Task.Run(() =>
            {
                var categoryTransactions = transactions
                    .Where(t => t.TransactionType == TransactionType.Expense || t.TransactionType == TransactionType.Loan || t.TransactionType == TransactionType.LoanAmortization)
                    .GroupBy(t => t.CategoryId)
                    .OrderByDescending(c => c.Sum(t => t.Amount));

                // The null-key group becomes -3 only when it ranks in the top five; otherwise its
                // transactions are merged into the -2 Others group.
                top5Groups = new ObservableRangeCollection<CategoryTransactionsItem>(
                    categoryTransactions.Take(5)
                    .Select(g => new CategoryTransactionsItem(
                        g.Key.HasValue ? g.Key.Value : -3,
                        new ObservableRangeCollection<TransactionItemViewModel>(g.ToList()))));

                if (categoryTransactions.Count() > 5)
                {
                    var groupOthersData = new ObservableRangeCollection<TransactionItemViewModel>();
                    foreach (var group in categoryTransactions.Skip(5))
                    {
                        foreach (var child in group)
                        {
                            groupOthersData.Add(child);
                        }
                    }

                    var groupOthers = new CategoryTransactionsItem(-2, groupOthersData);

                    top5Groups.Add(groupOthers);
                }

                expenseCategorySeries = new ObservableRangeCollection<ChartDataPoint>(top5Groups
                    .Select(g => new ChartDataPoint(GetCategoryName(g.CategoryId, categories), g.Transactions.Sum(t => t.Amount))));

            }).ConfigureAwait(true);

            expenseCategorySeriesItem.DataPoints = expenseCategorySeries;
            expenseCategorySeriesItem.TransactionGroups = top5Groups;

            return expenseCategorySeriesItem;
        }

        /// <summary>
        /// Sends forecast mode and the income type as an integer in the query string; the detail
        /// page receives both as strings.
        /// </summary>
        public async Task NavigateToMonthIncomeDetail(bool isForecast)
        {
            IsBusy = true;

            await Task.Delay(20);

            int transactionTypeInt = (int)TransactionType.Income;
            var route = $"ChartItemsDetailPage?IsForecastString={isForecast}&TransactionTypeString={transactionTypeInt}";
            await Shell.Current.GoToAsync(route);
        }

        /// <summary>
        /// The same as the income variant, but with the expense type value.
        /// </summary>
        public async Task NavigateToMonthExpenseDetail(bool isForecast)
        {
            IsBusy = true;

            await Task.Delay(20);

            int transactionTypeInt = (int)TransactionType.Expense;
            var route = $"ChartItemsDetailPage?IsForecastString={isForecast}&TransactionTypeString={transactionTypeInt}";
            await Shell.Current.GoToAsync(route);
        }

        /// <summary>
        /// groupIndex is a position in the category chart, which matches the TransactionGroups
        /// order; index 5 is the Others group when it exists. Summary must have been loaded first.
        /// An index past the end of the list throws before navigation.
        /// </summary>
        public async Task NavigateToCategoryDetail(int groupIndex, TransactionType transactionType)
        {
            IsBusy = true;

            await Task.Delay(20);

            CategoryTransactionsItem categoryData;
            // Every type other than Income reads the expense groups, including the loan types that
            // the expense series collects.
            if (transactionType == TransactionType.Income)
            {
                categoryData = Summary.IncomeCategorySeries.TransactionGroups[groupIndex];
            }
            else
            {
                categoryData = Summary.ExpenseCategorySeries.TransactionGroups[groupIndex];
            }

            // The selected group goes through GlobalData rather than the route, so the detail page
            // must read GlobalData.GroupData, and any later call overwrites it.
            GlobalData.GroupData = categoryData;

            var route = "ChartItemsDetailPage";
            await Shell.Current.GoToAsync(route);
        }
    }
}
