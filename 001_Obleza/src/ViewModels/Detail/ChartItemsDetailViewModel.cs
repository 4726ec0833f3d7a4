/*
 * Loads the items behind a tapped chart point and shows them grouped by day, newest day first.
 * LoadData picks the source from the Shell query values: a budget id first, then a transaction
 * type with a forecast flag, and otherwise the transactions already placed in
 * GlobalData.GroupData. Each path reads the account from GlobalData.AccountSelector, and the
 * budget and month paths use GlobalData.SelectedDate. Both of those paths build their transactions
 * through GetTransactions.
 */
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Obleza.Helpers;
using Obleza.Helpers.ModelHelpers;
using Obleza.Models;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.Detail
{
    /// <summary>
    /// The items behind a tapped summary chart point: a budget's current period, a month bar
    /// (actual or pending income or expense) or a category slice passed in GlobalData.GroupData.
    /// </summary>
    [QueryProperty(nameof(BudgetIdString), nameof(BudgetIdString))]
    [QueryProperty(nameof(IsForecastString), nameof(IsForecastString))]
    [QueryProperty(nameof(TransactionTypeString), nameof(TransactionTypeString))]
    public class ChartItemsDetailViewModel : ItemsViewModelBase
    {
        private ObservableRangeCollection<Grouping<DateTime, IDateItem>> _dateItems;

        protected override string PageName => "ChartItemsDetail";

        public override bool ConsiderNavBar => true;

        public string BudgetIdString { get; set; }

        public string IsForecastString { get; set; }

        public string TransactionTypeString { get; set; }

        public ObservableRangeCollection<Grouping<DateTime, IDateItem>> DateItems
        {
            get => _dateItems;
            set => SetProperty(ref _dateItems, value);
        }

        protected override async Task LoadData()
        {
            await base.LoadData();

            // With no selected account nothing is loaded, and DateItems keeps its previous value.
            if (GlobalData.AccountSelector == null || GlobalData.AccountSelector.Account == null)
            {
                return;
            }

            int accountId = GlobalData.AccountSelector.Account.Id;
            IEnumerable<IDateItem> items;

            // A budget id wins over a transaction type. The strings go through int.Parse and
            // bool.Parse, which throw on other text, so IsForecastString must hold "true" or
            // "false" whenever TransactionTypeString is set.
            if (!string.IsNullOrEmpty(BudgetIdString))
            {
                items = await GetBudgetItems(accountId, int.Parse(BudgetIdString));
            }
            else if (!string.IsNullOrEmpty(TransactionTypeString))
            {
                items = await GetMonthItems(accountId, (TransactionType)int.Parse(TransactionTypeString), bool.Parse(IsForecastString));
            }
            else
            {
                items = GlobalData.GroupData.Transactions;
            }

            // Each day keeps its items in source order; only the day groups are sorted.
            DateItems = new ObservableRangeCollection<Grouping<DateTime, IDateItem>>(items
                .GroupBy(i => i.Date.Date)
                .Select(g => new Grouping<DateTime, IDateItem>(g.Key, g))
                .OrderByDescending(g => g.Key));
            IsItemsEmpty = DateItems.Count == 0;
        }

        /// <summary>
        /// The transactions counted in the budget's current period: its category, and its
        /// subcategories when the budget is on a parent category.
        /// </summary>
        private async Task<IEnumerable<IDateItem>> GetBudgetItems(int accountId, int budgetId)
        {
            var categoryItems = await GlobalData.DatabaseService.GetCategories(true, accountId);
            var budget = (BudgetItem)await GlobalData.DatabaseService.GetItemAsync(budgetId, ItemType.Budget);
            // The helper is given one budget, so First takes its view model, whose current period
            // is computed for GlobalData.SelectedDate.
            var budgetViews = await BudgetsHelper.GetBudgetsToDateViewModels(new[] { budget }, categoryItems, GlobalData.SelectedDate);
            var budgetView = budgetViews.First();
            // A budget whose category has no parent name sits on a top-level category, so
            // transactions in its subcategories count too.
            var isParentCategory = string.IsNullOrEmpty(budgetView.ParentCategoryName);

            var transactions = await GetTransactions(accountId, categoryItems, budgetView.CurrentStartDate, budgetView.CurrentEndDate);
            // For a budget on category 3, transactions with CategoryId 3 are kept, plus those with
            // ParentCategoryId 3 when category 3 has no parent.
            return transactions.Where(t => t.CategoryId == budget.CategoryId || (isParentCategory && t.ParentCategoryId == budget.CategoryId));
        }

        /// <summary>
        /// The items behind a month bar, counted as the summary counts them: actual is the month
        /// up to today; pending is the unpaid recurrings plus the transactions after today.
        /// </summary>
        private async Task<IEnumerable<IDateItem>> GetMonthItems(int accountId, TransactionType transactionType, bool isForecast)
        {
            var date = GlobalData.SelectedDate;
            var monthDateInitial = new DateTime(date.Year, date.Month, 1, 0, 0, 0);
            var monthDateFinal = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month), 23, 59, 59);
            var categoryItems = await GlobalData.DatabaseService.GetCategories(true, accountId);
            var items = new List<IDateItem>();

            if (isForecast)
            {
                var categories = categoryItems.GetCategoryViewModels();
                var monthRecurrings = await RecurringsHelper.GetMonthRecurringViewModels(accountId, date, false, categories);
                // Pending income is the unpaid income reminders. Pending expense is every unpaid
                // loan plus every unpaid recurring of expense type.
                items.AddRange(monthRecurrings.Where(r => !r.IsPaid && (transactionType == TransactionType.Income
                    ? r.RecurringType == RecurringType.Reminder && r.TransactionType == TransactionType.Income
                    : r.RecurringType == RecurringType.Loan || r.TransactionType == TransactionType.Expense)));
                // Forecast transactions start tomorrow at 00:00 and run to the month's last
                // second; they are added after the pending recurrings.
                monthDateInitial = DateTime.Today.AddDays(1);
            }
            else if (date.Month == DateTime.Today.Month && date.Year == DateTime.Today.Year)
            {
                // For the current month, the actual range ends at DateTime.Today instead of at the
                // month's end; other months keep the full month.
                monthDateFinal = DateTime.Today;
            }

            var transactions = await GetTransactions(accountId, categoryItems, monthDateInitial, monthDateFinal);
            items.AddRange(transactions.Where(t => IsOfType(t, transactionType)));
            return items;
        }

        private static bool IsOfType(TransactionItemViewModel transaction, TransactionType transactionType)
        {
            // A transfer counts on one side only: as income when IsIncomeTransfer is set,
            // otherwise as expense.
            if (transaction.TransactionType == TransactionType.Transfer)
            {
                return transaction.IsIncomeTransfer == (transactionType == TransactionType.Income);
            }

            if (transactionType == TransactionType.Income)
            {
                return transaction.TransactionType == TransactionType.Income;
            }

            // A loan transaction counts as expense whatever its transaction type.
            return transaction.TransactionType == TransactionType.Expense || transaction.IsLoan;
        }

        /// <summary>
        /// Loads the range's transaction rows and passes them, with the account's recurrings and
        /// all accounts, to the helper that builds the view models.
        /// </summary>
        private static async Task<IEnumerable<TransactionItemViewModel>> GetTransactions(int accountId, IEnumerable<CategoryItem> categoryItems, DateTime startDate, DateTime endDate)
        {
            var transactionItems = await GlobalData.DatabaseService.GetTransactions(accountId, startDate, endDate);
            var recurringItems = await GlobalData.DatabaseService.GetRecurrings(accountId);
            var accounts = await GlobalData.DatabaseService.GetAccounts(true);
            return await TransactionsHelper.GetTransactionViewModels(accountId, transactionItems, categoryItems, recurringItems, accounts);
        }
    }
}
