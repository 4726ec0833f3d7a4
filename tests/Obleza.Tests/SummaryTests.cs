/*
 * Tests the summary tab, its chart drill-downs and the reports page against real rows written
 * through GlobalData.DatabaseService. Each test starts the app on its own database, and most add a
 * default account, then insert categories, transactions, reminders and budgets dated Day1 or one
 * month earlier. They then open a page and check the computed totals and chart points. A
 * drill-down is opened by setting a series' selected point or by running the budget command.
 * Detail then checks that the list shows one row per item, and Amounts compares what was listed,
 * sorted. Going back uses ".." and waits for the summary view model to load again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Obleza.Contracts.Interfaces.Services;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.Detail;
using Obleza.ViewModels.Tabs;
using Obleza.ViewModels.Tools;
using Syncfusion.SfChart.XForms;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xunit;

namespace Obleza.Tests
{
    public class SummaryTests
    {
        /// <summary>
        /// First day of the current month. Every dated row uses it or the month before, so only
        /// YearIncome depends on which month the tests run in.
        /// </summary>
        static readonly DateTime Day1 = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

        /// <summary>
        /// The returned int is used by the helpers and tests as the new row's id, for example as an
        /// account or category key.
        /// </summary>
        static async Task<int> Add(IModelBase item) => await GlobalData.DatabaseService.AddItemAsync(item);

        /// <summary>
        /// Categories are stored active. A parent id makes this a subcategory, as Power under Home
        /// below.
        /// </summary>
        static Task<int> Category(int account, string name, TransactionType type, int? parent = null) =>
            Add(new CategoryItem { AccountId = account, Name = name, TransactionType = type, ParentCategoryId = parent, IsActive = true });

        static Task<int> Transaction(int? category, double amount, DateTime date, string remarks = null) =>
            Add(new TransactionItem { CategoryId = category, Amount = amount, Date = date, Remarks = remarks });

        /// <summary>
        /// A monthly reminder from Day1. It feeds the month's forecast income or pending expense,
        /// depending on its category's type.
        /// </summary>
        static Task<int> Reminder(int account, int category, double amount) =>
            Add(new RecurringItem { AccountId = account, CategoryId = category, EstimatedAmount = amount, InitialDate = Day1, Frequency = BillFrequency.Monthly, IsActive = true });

        /// <summary>
        /// Starts the app on its own database: the storage service keeps the paths it was created
        /// with, so it is made anew for this test's data folder.
        /// </summary>
        static async Task<AppHarness> Start()
        {
            var app = new AppHarness();
            DependencyService.Register<IStorageService, Droid.Services.StorageService>();
            await app.Start();
            // Waits for a non-null page as well as the route, so reading its BindingContext next
            // does not throw.
            await AppHarness.WaitFor(() => app.CurrentPage != null && app.Shell.CurrentState.Location.OriginalString.Contains("BalancesPage"));
            if (app.CurrentPage.BindingContext == null)
            {
                // The balances tab, which starts the app's data, is not built in yet.
                await GlobalData.InitializeCore();
            }
            await AppHarness.WaitFor(() => GlobalData.DatabaseService != null);
            return app;
        }

        /// <summary>
        /// Stores an account and makes it the active one, as the app does after saving it.
        /// </summary>
        static async Task<(AppHarness app, int account)> StartWithAccount()
        {
            var app = await Start();
            var account = await Add(new AccountItem { Name = "Main", IsDefault = true });
            // The account was stored with IsDefault, and the active account is read back from the
            // database rather than built in memory.
            GlobalData.ActiveAccount = await GlobalData.DatabaseService.GetActiveAccount();
            return (app, account);
        }

        static async Task<SummaryViewModel> OpenSummary(AppHarness app)
        {
            await Shell.Current.GoToAsync("//SummaryPage");
            // The absolute route switches tab. The wait ends only when Summary has been computed
            // and loading has finished.
            await AppHarness.WaitFor(() => app.CurrentPage?.BindingContext is SummaryViewModel vm && vm.Summary != null && !vm.IsBusy);
            return (SummaryViewModel)app.CurrentPage.BindingContext;
        }

        /// <summary>
        /// Goes back to the summary and waits, as the user does, until it has loaded again.
        /// </summary>
        static async Task<SummaryViewModel> Back(AppHarness app)
        {
            await Shell.Current.GoToAsync("..");
            return await app.ViewModel<SummaryViewModel>();
        }

        /// <summary>
        /// Taps a point of a named chart series on the summary and waits for the detail it opens.
        /// </summary>
        static async Task<ChartItemsDetailViewModel> Tap(AppHarness app, string series, int index)
        {
            // Setting the selected point index triggers the same navigation as a tap. The index
            // follows the series' point order, so in J23 index 1 of expenseSerie is the pending
            // reminders.
            app.CurrentPage.FindByName<ChartSeries>(series).SelectedDataPointIndex = index;
            return await Detail(app);
        }

        static async Task<ChartItemsDetailViewModel> Detail(AppHarness app)
        {
            await AppHarness.WaitFor(() => app.CurrentPage?.BindingContext is ChartItemsDetailViewModel vm && vm.DateItems != null);
            var detail = (ChartItemsDetailViewModel)app.CurrentPage.BindingContext;
            // The page lists a row per item
            Assert.Equal(detail.DateItems.Sum(g => g.Count()), (await AppHarness.Rows(app.CurrentPage)).Count(r => r.BindingContext is IDateItem));
            return detail;
        }

        /// <summary>
        /// Transactions give their Amount and reminders their EstimatedAmount; any other item type
        /// fails the cast. Sorting makes the comparison independent of grouping and list order.
        /// </summary>
        static double[] Amounts(ChartItemsDetailViewModel detail) =>
            detail.DateItems.SelectMany(g => g).Select(i => i is TransactionItemViewModel t ? t.Amount : ((RecurringItemViewModel)i).EstimatedAmount).OrderBy(a => a).ToArray();

        [Fact]
        public async Task J23_MonthSummaryShowsTheFiguresAndOpensTheItemsBehindThem()
        {
            var (app, account) = await StartWithAccount();
            await using var started = app;
            var salary = await Category(account, "Salary", TransactionType.Income);
            var extra = await Category(account, "Extra", TransactionType.Income);
            var food = await Category(account, "Food", TransactionType.Expense);
            var rent = await Category(account, "Rent", TransactionType.Expense);
            await Transaction(salary, 2000, Day1);
            await Transaction(food, 120, Day1);
            await Transaction(food, 30, Day1);
            await Transaction(salary, 999, Day1.AddMonths(-1));
            await Reminder(account, extra, 300);
            await Reminder(account, rent, 500);
            await Add(new BudgetItem { CategoryId = food, Amount = 200, StartDate = Day1, Frequency = BillFrequency.Monthly });

            var summary = (await OpenSummary(app)).Summary;
            var vm = (SummaryViewModel)app.CurrentPage.BindingContext;

            // Income 2000 counts only this month's salary, since 999 is dated last month. Expense
            // is 120 + 30 = 150. Forecast income is the 300 reminder and pending recurring expense
            // is the 500 one. The pending budget is 200 − 150 = 50, so forecast expense is 500 +
            // 50 = 550 and the balance is 1600. Year income is 2999 except in January, when last
            // month falls in the previous year.
            Assert.Equal(2000, summary.MonthActualIncome);
            Assert.Equal(150, summary.MonthActualExpense);
            Assert.Equal(300, summary.MonthForecastIncome);
            Assert.Equal(500, summary.MonthPendingRecurringExpense);
            Assert.Equal(50, summary.MonthPendingBudgetExpense);
            Assert.Equal(550, summary.MonthForecastExpense);
            Assert.Equal(2000 - 150 + 300 - 550, summary.MonthTotalBalance);
            Assert.Equal(Day1.Month == 1 ? 2000 : 2999, summary.YearIncome);
            Assert.Equal(new[] { 2000d, 300 }, summary.IncomeSeries.Select(p => p.YValue));
            // Only Food has spending this month, so the pie has one slice.
            Assert.Equal("Food", summary.ExpenseCategorySeries.DataPoints.Single().XValue);
            var budget = vm.Budgets.Single();
            Assert.Equal(150, budget.CurrentExpense);
            Assert.NotEmpty(vm.BalanceEvolutionSeries);

            Assert.Equal(new[] { 2000d }, Amounts(await Tap(app, "incomeSerie", 0)));
            await Back(app);
            Assert.Equal(new[] { 500d }, Amounts(await Tap(app, "expenseSerie", 1)));
            await Back(app);
            Assert.Equal(new[] { 30d, 120 }, Amounts(await Tap(app, "expensePieSerie", 0)));
            vm = await Back(app);
            // The command's task is discarded; Detail waits for the detail page instead.
            _ = AppHarness.Run(vm.NavigateToBudgetDetailCommand, vm.Budgets.Single());
            Assert.Equal(new[] { 30d, 120 }, Amounts(await Detail(app)));

            // A loan payment, stored as the form stores it (no category, no account), counts in
            // the month's expense of the account whose loan it pays.
            var car = await Add(new RecurringItem { AccountId = account, RecurringType = RecurringType.Loan, LoanName = "Car", LoanAmount = 5000, InitialDate = Day1, Frequency = BillFrequency.Monthly, IsActive = true });
            await Add(new TransactionItem { RecurringId = car, Amount = 100, Date = Day1 });
            // Moving to the next month and back makes the summary load again, now counting the
            // loan payment: 150 + 100 = 250.
            vm = await Back(app);
            await AppHarness.Run(vm.NextMonthCommand);
            await AppHarness.Run(vm.PrevMonthCommand);
            Assert.Equal(250, vm.Summary.MonthActualExpense);
        }

        static async Task<ReportsViewModel> OpenReports(AppHarness app)
        {
            // Reports are reached through the More tab's command. The wait ends when categories
            // are loaded and the page is no longer busy.
            await AppHarness.Run((await app.GoTo<MoreViewModel>("//MorePage")).NavigateToReportsCommand);
            await AppHarness.WaitFor(() => app.CurrentPage?.BindingContext is ReportsViewModel vm && vm.Categories != null && !vm.IsBusy);
            return (ReportsViewModel)app.CurrentPage.BindingContext;
        }

        static (object, double)[] Points(ObservableRangeCollection<ChartDataPoint> series) => series.Select(p => (p.XValue, p.YValue)).ToArray();

        [Fact]
        public async Task J24_ReportsForAMonthOrARangeFilteredAsChartsOrData()
        {
            var (app, account) = await StartWithAccount();
            await using var started = app;
            var salary = await Category(account, "Salary", TransactionType.Income);
            var food = await Category(account, "Food", TransactionType.Expense);
            var fun = await Category(account, "Fun", TransactionType.Expense);
            await Transaction(salary, 2000, Day1);
            await Transaction(food, 120, Day1, "Market day");
            await Transaction(food, 30, Day1);
            await Transaction(fun, 60, Day1, "cinema");
            await Transaction(food, 40, Day1.AddMonths(-1), "market");
            await Transaction(salary, 999, Day1.AddMonths(-1));

            var vm = await OpenReports(app);
            // The report starts on the current month. Income is grouped by category (Salary 2000),
            // expense shows Food 120 + 30 and Fun 60, and the balance is 2000 − 210 = 1790.
            await AppHarness.Run(vm.GoToChartsCommand);
            Assert.Equal(ReportPage.Charts, vm.CurrentPage);
            Assert.Equal(new (object, double)[] { ("Salary", 2000) }, Points(vm.IncomeSeries));
            Assert.Equal(new (object, double)[] { ("Food", 150), ("Fun", 60) }, Points(vm.ExpenseSeries));
            Assert.Equal(2000 - 210, vm.TotalBalance);

            // A range from last month, grouped by month, with income off and a remarks filter of
            // "MARKET". Only "Market day" (120) and "market" (40) pass, so the filter ignores case
            // and matches inside the text.
            vm.PeriodType = PeriodType.Range;
            vm.FromDate = Day1.AddMonths(-1);
            vm.GroupType = GroupType.Month;
            vm.ChartType = ChartType.Column;
            vm.IsIncomeActive = false;
            vm.IsFilterByRemarks = true;
            vm.FilterByRemarksText = "MARKET";
            await AppHarness.Run(vm.GoToDataCommand);
            Assert.Equal(ReportPage.Data, vm.CurrentPage);
            Assert.Equal(new[] { 120d, 40 }, vm.DateItems.SelectMany(g => g).Select(t => ((TransactionItemViewModel)t).Amount));
            // Month groups are labelled "MMMM yyyy". Points are ordered by value before comparing,
            // so the series' own order does not matter.
            Assert.Equal(new (object, double)[] { (Day1.AddMonths(-1).ToString("MMMM yyyy"), 40), (Day1.ToString("MMMM yyyy"), 120) }, Points(vm.ExpenseSeries).OrderBy(p => p.Item2));
            Assert.Equal(0, vm.TotalIncome);
            // Income is off, so income is 0 and expense is 120 + 40 = 160.
            Assert.Equal(160, vm.TotalExpense);
        }

        [Fact]
        public async Task SummaryDrillDownsListWhatTheFiguresCount()
        {
            var (app, account) = await StartWithAccount();
            await using var started = app;
            // Seven categories C1 to C7 spending 10 to 70.
            for (var i = 1; i <= 7; i++)
            {
                await Transaction(await Category(account, "C" + i, TransactionType.Expense), i * 10, Day1);
            }
            var home = await Category(account, "Home", TransactionType.Expense);
            var power = await Category(account, "Power", TransactionType.Expense, home);
            await Transaction(home, 5, Day1);
            await Transaction(power, 1000, Day1);
            await Add(new BudgetItem { CategoryId = home, Amount = 2000, StartDate = Day1, Frequency = BillFrequency.Monthly });

            var vm = await OpenSummary(app);
            var slices = vm.Summary.ExpenseCategorySeries.DataPoints;
            // Power's 1000 is its own slice rather than part of Home. The four largest others
            // follow, and the rest fall into "Others": C1 to C3 plus Home's own 5, which gives 65.
            Assert.Equal(new object[] { "Power", "C7", "C6", "C5", "C4", "Others" }, slices.Select(p => p.XValue));
            Assert.Equal(5 + 10 + 20 + 30, slices.Last().YValue);
            // The Home budget counts its subcategory, 5 + 1000 = 1005.
            Assert.Equal(1005, vm.Budgets.Single().CurrentExpense);

            // Slice 5, "Others", lists the four transactions merged into it.
            Assert.Equal(new[] { 5d, 10, 20, 30 }, Amounts(await Tap(app, "expensePieSerie", 5)));
            vm = await Back(app);
            _ = AppHarness.Run(vm.NavigateToBudgetDetailCommand, vm.Budgets.Single());
            Assert.Equal(new[] { 5d, 1000 }, Amounts(await Detail(app)));
        }

        [Fact]
        public async Task ReportsLeaveOutTransfersAndUnselectedCategoriesAndCountLoansAsExpense()
        {
            var (app, account) = await StartWithAccount();
            await using var started = app;
            var savings = await Add(new AccountItem { Name = "Savings" });
            var food = await Category(account, "Food", TransactionType.Expense);
            var fun = await Category(account, "Fun", TransactionType.Expense);
            var loan = await Add(new RecurringItem { AccountId = account, RecurringType = RecurringType.Loan, LoanName = "Car", LoanAmount = 5000, InitialDate = Day1, Frequency = BillFrequency.Monthly, IsActive = true });
            await Transaction(food, 100, Day1);
            await Transaction(fun, 60, Day1);
            await Add(new TransactionItem { RecurringId = loan, Amount = 250, Date = Day1 });
            // A transfer between two accounts with no category; it must count as neither income
            // nor expense.
            await Add(new TransactionItem { SourceAccountId = account, DestinationAccountId = savings, Amount = 700, Date = Day1 });

            var vm = await OpenReports(app);
            var funItem = vm.Categories.Single(c => c.Name == "Fun");
            var row = (await AppHarness.Rows(app.CurrentPage)).Single(r => r.BindingContext == funItem);
            // Turning off the switch in Fun's row deselects that category for the report.
            AppHarness.Descendants(row).OfType<Switch>().Single().IsToggled = false;
            vm.GroupType = GroupType.Subcategory;
            await AppHarness.Run(vm.GoToChartsCommand);
            // Grouped by subcategory, the loan payment appears under its LoanName "Car". Fun and
            // the 700 transfer are left out, so the total is 250 + 100 = 350 and income stays 0.
            Assert.Equal(new (object, double)[] { ("Car", 250), ("Food", 100) }, Points(vm.ExpenseSeries));
            Assert.Equal(350, vm.TotalExpense);
            Assert.Equal(0, vm.TotalIncome);
        }

        [Fact]
        public async Task WithNoAccountTheSummaryAndReportsStayEmpty()
        {
            // No account is added, so the summary and reports have no data to compute.
            await using var app = await Start();

            await Shell.Current.GoToAsync("//SummaryPage");
            var summary = await app.ViewModel<SummaryViewModel>();
            Assert.Null(summary.Summary);
            Assert.Empty(summary.Budgets);

            await AppHarness.Run((await app.GoTo<MoreViewModel>("//MorePage")).NavigateToReportsCommand);
            var reports = await app.ViewModel<ReportsViewModel>();
            await AppHarness.Run(reports.GoToChartsCommand);
            // Without an account, the charts step leaves the series and item lists null rather
            // than empty.
            Assert.Null(reports.ExpenseSeries);
            Assert.Null(reports.DateItems);
        }
    }
}
