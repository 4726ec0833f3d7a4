/*
 * Drives the app's transaction screens end to end through an AppHarness. The tests add, edit,
 * delete and browse transactions, then check the stored rows and the account balances. Each test
 * first calls Start, which launches the harness and seeds data: a default account opening at 100,
 * an income and an expense category on it, and a ten-payment monthly loan. Start then makes that
 * account the active one. Pick and Save stand for the user's steps on the category picker and the
 * form's save button, and each waits for the page to change before handing back the next view
 * model.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.ViewModels.ItemEdition;
using Obleza.ViewModels.Selection;
using Obleza.ViewModels.Tabs;
using Obleza.ViewModels.Tools;
using Obleza.ViewModels.DataDisplay;
using Xamarin.Forms;
using Xunit;

namespace Obleza.Tests
{
    public class MovementsTests
    {
        /// <summary>
        /// Shared state set by Start and read by the helpers and test bodies, so every test must
        /// call Start before touching it.
        /// </summary>
        AppHarness _app;
        AccountItem _bank;
        CategoryItem _salary, _food;
        RecurringItem _loan;

        /// <summary>
        /// Read again at each use, so every date a test builds is relative to the day the test
        /// runs.
        /// </summary>
        DateTime Today => DateTime.Today;

        async Task Start()
        {
            _app = await new AppHarness().Start();
            // The opening balance of 100 on this default account is the base that every balance
            // assertion adds to or subtracts from.
            _bank = await Add(new AccountItem { Name = "Bank", IsDefault = true, InitialBalance = 100 });
            _salary = await Add(new CategoryItem { Name = "Salary", AccountId = _bank.Id, TransactionType = TransactionType.Income, IsActive = true });
            _food = await Add(new CategoryItem { Name = "Food", AccountId = _bank.Id, TransactionType = TransactionType.Expense, IsActive = true });
            // Dated a month back and tied to the bank account, so the form offers exactly this
            // loan when the bank account is selected.
            _loan = await Add(new RecurringItem { RecurringType = RecurringType.Loan, AccountId = _bank.Id, LoanName = "Car", LoanAmount = 1000, Rate = 5, NumberOfPayments = 10, Frequency = BillFrequency.Monthly, InitialDate = Today.AddMonths(-1), IsActive = true });
            // Runs after the seed items are written, so the active account is read from the seeded
            // database.
            GlobalData.ActiveAccount = await GlobalData.DatabaseService.GetActiveAccount();
        }

        Task<MovementsViewModel> Movements() => _app.GoTo<MovementsViewModel>("//MovementsPage");

        /// <summary>
        /// Returns the same instance it inserted; callers then use its Id, which the insert is
        /// relied on to fill in.
        /// </summary>
        static async Task<T> Add<T>(T item) where T : Contracts.Interfaces.IModelBase
        {
            await GlobalData.DatabaseService.AddItemAsync(item);
            return item;
        }

        /// <summary>
        /// Bounded at tomorrow, so transactions dated today always count toward the balance.
        /// </summary>
        static Task<double> Balance(int accountId) => GlobalData.DatabaseService.GetBalanceToDate(DateTime.Today.AddDays(1), accountId);

        /// <summary>
        /// Picks a category on the category selection page the form opened, which hands it back to the form.
        /// </summary>
        async Task<TransactionEditionViewModel> Pick(int categoryId)
        {
            // The category selection page is expected to be current, because the form's
            // select-category command opened it.
            var picker = await _app.ViewModel<CategorySelectionViewModel>();
            // Categories come grouped under a key that is itself a category. Prepending each key
            // lets a top-level category be found as well as its children, and the match is handed
            // to SelectedCommand.
            await AppHarness.Run(picker.SelectedCommand, picker.Categories.SelectMany(g => g.Prepend(g.Key)).First(c => c.Id == categoryId));
            // The form reached after the pick is returned, and callers carry on with it instead of
            // the instance they held before.
            return await _app.ViewModel<TransactionEditionViewModel>();
        }

        async Task Save(TransactionEditionViewModel form, string amount)
        {
            form.AmountString = amount;
            // The form's first validation error becomes the failure message, so a rejected amount
            // or a missing field says why the save is blocked.
            Assert.True(form.SaveCommand.CanExecute(null), form.GetErrors(null).Cast<string>().FirstOrDefault());
            await AppHarness.Run(form.SaveCommand);
            // Waits until the shown page is bound to something other than this form, which means
            // saving and navigating back have finished.
            await AppHarness.WaitFor(() => _app.CurrentPage.BindingContext != form);
        }

        [Fact]
        public async Task J14_AddEditAndDeleteTransactionsOfEachType()
        {
            await Start();
            // The harness started by Start is owned here and disposed when the test ends.
            await using var app = _app;
            var movements = await Movements();

            // Income from Movements, the category coming back from the picker
            await AppHarness.Run(movements.AddItemCommand);
            var form = await app.ViewModel<TransactionEditionViewModel>();
            await AppHarness.Run(form.SetSelectedTransactionTypeCommand, TransactionType.Income);
            await AppHarness.Run(form.SelectCategoryCommand);
            form = await Pick(_salary.Id);
            Assert.Equal("Salary", form.Category.Name);
            await Save(form, "50");

            // Transfer from Balances to an account added from the destination selector
            var balances = await app.GoTo<BalancesViewModel>("//BalancesPage");
            await AppHarness.Run(balances.AddTransactionCommand);
            form = await app.ViewModel<TransactionEditionViewModel>();
            await AppHarness.Run(form.SetSelectedTransactionTypeCommand, TransactionType.Transfer);
            await AppHarness.Run(form.SelectDestinationAccountCommand);
            // Adding an account from the destination selector opens the account form; once it
            // saves, the transaction form comes back with the new account as its destination.
            await AppHarness.Run(form.AddAccountCommand);
            var newAccount = await app.ViewModel<AccountEditionViewModel>();
            (newAccount.Name, newAccount.ImageIndex, newAccount.InitialBalanceString) = ("Cash", 1, "0");
            // Answers yes to any alert the account save raises.
            app.AnswerAlerts(true);
            await AppHarness.Run(newAccount.SaveCommand);
            form = await app.ViewModel<TransactionEditionViewModel>();
            Assert.Equal(("Bank", "Cash"), (form.Account.Name, form.DestinationAccount.Name));
            // Kept for the balance check, since Cash was created inside the flow and has no field
            // of its own.
            var cash = form.DestinationAccount;
            await Save(form, "20");
            await Movements();

            // Loan payment and amortisation from the Calendar's selected day
            var day = new DateTime(Today.Year, Today.Month, 1);
            foreach (var type in new[] { TransactionType.Loan, TransactionType.LoanAmortization })
            {
                await app.Shell.GoToAsync($"TransactionEditionPage?SelectedDate={day}");
                form = await app.ViewModel<TransactionEditionViewModel>();
                Assert.Equal(day, form.Date);
                await AppHarness.Run(form.SetSelectedTransactionTypeCommand, type);
                // Single holds because the only seeded loan sits on the bank account, which the
                // form starts with.
                await AppHarness.Run(form.SetSelectedLoanCommand, form.Loans.Single());
                await Save(form, "10");
            }

            var rows = await GlobalData.DatabaseService.DB.Table<TransactionItem>().ToListAsync();
            // Four rows: the income, the transfer, the loan payment and the amortisation.
            Assert.Equal(4, rows.Count);
            // A transfer is stored with a source and a destination account and no category.
            Assert.Contains(rows, r => r.SourceAccountId == _bank.Id && r.DestinationAccountId == cash.Id && r.CategoryId == null && r.Amount == 20);
            Assert.Contains(rows, r => r.RecurringId == _loan.Id && r.IsAmortization && r.Date == day);
            // 100 opening + 50 income − 20 transfer − 10 payment − 10 amortisation = 110.
            Assert.Equal(100 + 50 - 20 - 10 - 10, await Balance(_bank.Id));
            // Cash opened at 0 and has only received the transfer.
            Assert.Equal(20, await Balance(cash.Id));

            // Edit the income, delete the loan payment
            movements = await app.ViewModel<MovementsViewModel>();
            // DateItems holds one group per day, flattened here to reach each transaction.
            var all = movements.DateItems.SelectMany(g => g).ToList();
            await AppHarness.Run(movements.EditCommand, all.Single(t => t.TransactionType == TransactionType.Income));
            form = await app.ViewModel<TransactionEditionViewModel>();
            // The stored amount 50 comes back into the form as the string "50".
            Assert.Equal((TransactionType.Income, "50"), (form.TransactionType, form.AmountString));
            await Save(form, "60");
            movements = await app.ViewModel<MovementsViewModel>();
            // Yes to the delete confirmation.
            app.AnswerAlerts(true);
            await AppHarness.Run(movements.DeleteCommand, movements.DateItems.SelectMany(g => g).Single(t => t.TransactionType == TransactionType.Loan));

            // The list reloads once more on the DataUpdated message the delete sends
            await AppHarness.WaitFor(() => movements.DateItems.Sum(g => g.Count()) == 3);
            // 100 + 60 edited income − 20 transfer − 10 amortisation = 130; the deleted payment no
            // longer counts.
            Assert.Equal(100 + 60 - 20 - 10, await Balance(_bank.Id));
            // The table still has four rows, so the deleted payment remains stored while it leaves
            // the list and the balance.
            Assert.Equal(4, await GlobalData.DatabaseService.DB.Table<TransactionItem>().CountAsync());
        }

        [Fact]
        public async Task J14_PayFillsTheFormFromTheReminderInTheCurrentCulture()
        {
            // The caller's culture is saved and then restored in finally, so the German decimal
            // comma does not leak into other tests.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                await Start();
                await using var app = _app;
                var date = Today.AddDays(-3);
                // A monthly reminder first due three days ago, which makes it overdue today.
                await Add(new RecurringItem { RecurringType = RecurringType.Reminder, CategoryId = _food.Id, EstimatedAmount = 12.5, Frequency = BillFrequency.Monthly, InitialDate = date, IsActive = true });

                // Pay on the overdue bills sends the date and the amount formatted in the current culture
                var overdue = await app.GoTo<OverdueViewModel>("OverduePage");
                // The overdue list mixes item kinds; OfType keeps the recurring ones, and the
                // reminder is picked among them.
                var bill = overdue.DateItems.SelectMany(g => g).OfType<RecurringItemViewModel>().Single(r => r.RecurringType == RecurringType.Reminder);
                var rows = await AppHarness.Rows(app.CurrentPage);
                // Pay is run through the row bound to the bill, as a tap on that row would run it.
                await AppHarness.Tap(rows.Single(r => r.BindingContext == bill), overdue.PayCommand);
                var form = await app.ViewModel<TransactionEditionViewModel>();
                // 12.5 shown under de-DE is "12,5".
                Assert.Equal((date, "12,5", TransactionType.Expense, "Food"), (form.Date, form.AmountString, form.TransactionType, form.Category?.Name));
                await AppHarness.Run(form.SaveCommand);
                await AppHarness.WaitFor(() => app.CurrentPage.BindingContext != form);
                var paid = await GlobalData.DatabaseService.DB.Table<TransactionItem>().FirstAsync();
                // Paying a reminder stores a plain expense in its category with no link to the
                // reminder.
                Assert.Equal((12.5, date, _food.Id, (int?)null), (paid.Amount, paid.Date, paid.CategoryId, paid.RecurringId));

                // A loan's instalment is paid through the loan
                await app.Shell.GoToAsync($"TransactionEditionPage?RecurringId={_loan.Id}&SelectedDate={date}&Amount={1.5}");
                form = await app.ViewModel<TransactionEditionViewModel>();
                Assert.Equal((TransactionType.Loan, _loan.Id, "1,5"), (form.TransactionType, form.Recurring?.Id, form.AmountString));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public async Task J15_BrowseTheMonthGroupedByDay()
        {
            // First day of the current month, the anchor for every seeded date below.
            var month = new DateTime(Today.Year, Today.Month, 1);
            await Start();
            await using var app = _app;
            // Seeds two items on the 1st and one on the 2nd, a loan payment last month and one
            // item two months back on the 4th.
            await Add(new TransactionItem { CategoryId = _food.Id, Amount = 5, Date = month });
            await Add(new TransactionItem { CategoryId = _food.Id, Amount = 6, Date = month });
            await Add(new TransactionItem { CategoryId = _salary.Id, Amount = 7, Date = month.AddDays(1) });
            await Add(new TransactionItem { RecurringId = _loan.Id, Amount = 8, Date = month.AddMonths(-1) });
            await Add(new TransactionItem { CategoryId = _food.Id, Amount = 9, Date = month.AddMonths(-2).AddDays(3) });
            var movements = await Movements();

            // Days are grouped newest first, so the 2nd comes before the 1st.
            Assert.Equal(new[] { month.AddDays(1), month }, movements.DateItems.Select(g => g.Key));
            Assert.Equal(new[] { 1, 2 }, movements.DateItems.Select(g => g.Count()));
            Assert.True(movements.IsAnyIncome && movements.IsAnyExpense && !movements.IsAnyLoan);

            // The previous month holds only the loan payment of 8, so only the loan flag is set.
            await AppHarness.Run(movements.PrevMonthCommand);
            Assert.Equal(8, movements.DateItems.Single().Single().Amount);
            Assert.True(movements.IsAnyLoan && !movements.IsAnyExpense);

            // The month selector's date picker runs ChangeDateCommand when a date is picked
            movements.SelectedDate = month.AddMonths(-2);
            movements = await app.ViewModel<MovementsViewModel>();
            Assert.Equal(month.AddMonths(-2).AddDays(3), movements.DateItems.Single().Key);

            // Two steps forward return to this month, with the three transactions from the start.
            await AppHarness.Run(movements.NextMonthCommand);
            await AppHarness.Run(movements.NextMonthCommand);
            Assert.Equal(3, movements.DateItems.Sum(g => g.Count()));
            Assert.Equal(month, GlobalData.SelectedDate);

            // A transaction with a time of day joins its day's group.
            await Add(new TransactionItem { CategoryId = _food.Id, Amount = 4, Date = month.AddHours(9) });
            await AppHarness.Run(movements.PrevMonthCommand);
            // Leaving the month and coming back reloads the list with the new row.
            await AppHarness.Run(movements.NextMonthCommand);
            // The 1st now holds three items, so the time of day did not start a group of its own.
            Assert.Equal(new[] { 1, 3 }, movements.DateItems.Select(g => g.Count()));
        }

        [Fact]
        public async Task TheFormOnlySavesACompleteTransactionThatFitsItsAccount()
        {
            await Start();
            await using var app = _app;
            // A second account with no categories and no loans.
            await Add(new AccountItem { Name = "Cash" });
            await Movements();
            // Opened with no route parameters, so the form falls back to its defaults.
            await app.Shell.GoToAsync("TransactionEditionPage");
            var form = await app.ViewModel<TransactionEditionViewModel>();

            // Empty, zero, negative and non-numeric amounts each block the save.
            foreach (var amount in new[] { "", "0", "-3", "abc" })
            {
                form.AmountString = amount;
                Assert.False(form.SaveCommand.CanExecute(null));
            }
            form.AmountString = "4";
            // A valid amount alone is not enough; without a category the save stays blocked and
            // CategoryErrors says why.
            Assert.False(form.SaveCommand.CanExecute(null));
            Assert.NotEmpty(form.CategoryErrors);

            await AppHarness.Run(form.SelectCategoryCommand);
            form = await Pick(_food.Id);
            // The form starts on the default Bank account.
            Assert.Equal(("Bank", "Food"), (form.Account.Name, form.Category.Name));
            Assert.True(form.SaveCommand.CanExecute(null));

            // Another account drops the category of the first; a transfer needs another account, a loan payment a loan
            await AppHarness.Run(form.SetSelectedAccountCommand, form.Accounts.Single(a => a.Name == "Cash"));
            Assert.Null(form.Category);
            Assert.False(form.SaveCommand.CanExecute(null));
            await AppHarness.Run(form.SetSelectedAccountCommand, form.Accounts.Single(a => a.Name == "Bank"));
            await AppHarness.Run(form.SetSelectedTransactionTypeCommand, TransactionType.Transfer);
            Assert.False(form.SaveCommand.CanExecute(null));
            // The destination list leaves out the source account.
            Assert.Equal(new[] { "Cash" }, form.DestinationAccounts.Select(a => a.Name));
            await AppHarness.Run(form.SetSelectedDestinationAccountCommand, form.DestinationAccounts.Single());
            Assert.True(form.SaveCommand.CanExecute(null));
            await AppHarness.Run(form.SetSelectedTransactionTypeCommand, TransactionType.LoanAmortization);
            Assert.False(form.SaveCommand.CanExecute(null));
            // A loan amortisation with no loan chosen is blocked and reports it in
            // RecurringErrors.
            Assert.NotEmpty(form.RecurringErrors);
            await AppHarness.Run(form.SetSelectedAccountCommand, form.Accounts.Single(a => a.Name == "Cash"));
            // Cash has no loans, since the seeded loan is on Bank.
            Assert.Empty(form.Loans);
        }
    }
}
