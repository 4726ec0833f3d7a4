/*
 * Drives the app through AppHarness the way a user does, starting on the balances tab of a new
 * install. Each test creates accounts through the account form, or writes items straight into
 * GlobalData.DatabaseService. It then runs view-model commands and checks both the view models and
 * the stored rows. The tests share the app's statics, such as GlobalData and Shell.Current, so
 * each one ends with Settle before `await using` disposes the harness and resets them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.Detail;
using Obleza.ViewModels.ItemEdition;
using Obleza.ViewModels.ItemManagement;
using Obleza.ViewModels.Tabs;
using Obleza.Views.ItemEdition;
using Obleza.Views.ItemManagement;
using Obleza.Views.Tabs;
using Obleza.Views.UserControls;
using Xamarin.Forms;
using Xunit;

namespace Obleza.Tests
{
    public class BalancesTests
    {
        static async Task<AppHarness> StartOnBalances()
        {
            var app = await new AppHarness().Start();
            // Start returns once the first page shows; with no password set, the app opens on the
            // balances tab, and this wait ends when BalancesPage is current, or throws
            // TimeoutException after 10 seconds.
            await AppHarness.WaitFor(() => app.CurrentPage is BalancesPage);
            return app;
        }

        // Fills the account form as the user does (the image as the image page returns it) and saves.
        static async Task<AccountEditionViewModel> AddAccount(AppHarness app, string name, AccountType type, string balance, string limit = "0", int categoryGroups = 0)
        {
            var vm = await app.GoTo<AccountEditionViewModel>("AccountEditionPage");
            // ViewModel already waited for IsBusy to drop, but the category groups can still be
            // null, and the loop below reads them.
            await AppHarness.WaitFor(() => vm.Categories != null && !vm.IsBusy);
            vm.ImageIndex = 1;
            vm.Name = name;
            vm.AccountType = type;
            vm.InitialBalanceString = balance;
            vm.CreditLimitString = limit;
            // With categoryGroups 0 no group is toggled; with 2 the first two groups in the form's
            // order are selected.
            foreach (var group in vm.Categories.Take(categoryGroups))
            {
                group.Key.ToggleSelectedCommand.Execute(null);
            }
            // The handler stays set for every later alert until AnswerAlerts is called again, so
            // callers inherit "accept".
            app.AnswerAlerts(true);
            await AppHarness.Run(vm.SaveCommand);
            // A successful save leaves the form; the returned view model keeps the new Id, which
            // the tests read as created.Id.
            await AppHarness.WaitFor(() => !(app.CurrentPage is AccountEditionPage));
            return vm;
        }

        // The open pages' view models stop listening, as when their pages go away, and the reloads
        // they started end before the app stops and closes its database.
        static async Task Settle(AppHarness app)
        {
            // Each shell section yields its navigation stack plus the page of each of its
            // contents; a content whose page is not made yet gives null, hence p?.
            var pages = app.Shell.Items.SelectMany(i => i.Items).SelectMany(s => s.Stack.Concat(s.Items.Select(c => ((IShellContentController)c).Page)));
            // Distinct finalizes a view model reached through two pages only once.
            foreach (var vm in pages.Select(p => p?.BindingContext).OfType<IInitializableViewModel>().Distinct())
            {
                await vm.Finalize();
            }
            // Unlike DisposeAsync, which swallows a timeout, a main thread that never goes idle
            // here fails the test.
            await AppHarness.WaitForIdle();
        }

        /// <summary>
        /// GetItemAsync returns the base item type, so the account is cast back from it.
        /// </summary>
        static async Task<AccountItem> StoredAccount(int id) =>
            (AccountItem)await GlobalData.DatabaseService.GetItemAsync(id, ItemType.Account);

        [Fact]
        public async Task J5_WalkthroughStepsManagesOpensCalendarAndSkips()
        {
            await using var app = await StartOnBalances();
            var vm = await app.ViewModel<BalancesViewModel>();
            // A new install opens with the walkthrough shown.
            Assert.True(vm.IsWelcomeActive);

            // On the first step there is nothing to go back to.
            Assert.False(vm.PrevStepCommand.CanExecute(null));
            await AppHarness.Run(vm.NextStepCommand);
            Assert.Equal(WelcomeStep.Accounts, vm.CurrentStep);
            await AppHarness.Run(vm.PrevStepCommand);
            Assert.Equal(WelcomeStep.Welcome, vm.CurrentStep);
            // The step is set directly; from Reminders NextStep cannot run.
            vm.CurrentStep = WelcomeStep.Reminders;
            Assert.False(vm.NextStepCommand.CanExecute(null));

            // Single assumes the page content is a Grid that holds exactly one WelcomeView;
            // otherwise it throws.
            var welcome = ((Grid)((ContentPage)app.CurrentPage).Content).Children.OfType<WelcomeView>().Single();
            var manage = ((StackLayout)welcome.Content).Children.OfType<Button>().Where(b => b.Command == vm.NavigateToManagementCommand).ToList();
            // The welcome buttons are matched by command, and their parameters must come in this
            // order; the first opens the accounts page.
            Assert.Equal(new object[] { ManagementPage.Accounts, ManagementPage.Categories, ManagementPage.Reminders }, manage.Select(b => b.CommandParameter));
            await AppHarness.Run(manage[0].Command, manage[0].CommandParameter);
            await AppHarness.WaitFor(() => app.CurrentPage is AccountsPage);

            await AppHarness.Run(vm.NavigateToCalendarCommand);
            Assert.Equal("//CalendarPage", app.Shell.CurrentState.Location.OriginalString);
            // Going back by absolute route returns to the same balances page, so vm still belongs
            // to it.
            await app.Shell.GoToAsync("//BalancesPage");

            vm.CurrentStep = WelcomeStep.Accounts;
            // Declining the confirmation keeps the walkthrough; accepting clears both the view
            // model's flag and GlobalData's.
            app.AnswerAlerts(false);
            await AppHarness.Run(vm.SkipCommand);
            Assert.True(vm.IsWelcomeActive);
            app.AnswerAlerts(true);
            await AppHarness.Run(vm.SkipCommand);
            Assert.False(vm.IsWelcomeActive);
            Assert.False(GlobalData.IsWelcomeActive);
            await Settle(app);
        }

        [Fact]
        public async Task J6_BalancesGroupAccountsByTypeWithTotals()
        {
            await using var app = await StartOnBalances();
            await AddAccount(app, "Savings bank", AccountType.Bank, "100");
            await AddAccount(app, "Card", AccountType.CreditCard, "-30", "500");
            // Balances are 100, -30 on a card with limit 500, and 20.
            await AddAccount(app, "Cash", AccountType.Wallet, "20");

            var vm = await app.ViewModel<BalancesViewModel>();
            // The groups reload after each save, so the test waits until all three are there.
            await AppHarness.WaitFor(() => vm.AccountGroups?.Count == 3);
            Assert.Equal(new[] { AccountType.Bank, AccountType.CreditCard, AccountType.Wallet }, vm.AccountGroups.Select(g => g.Key));
            var card = vm.AccountGroups[1].Single();
            Assert.Equal(-30, card.CurrentBalance);
            // Available is limit plus balance: 500 + (-30) = 470.
            Assert.Equal(470, card.AvailableBalance);
            // Total is 100 - 30 + 20 = 90; the forecast matches because no transactions or
            // reminders exist.
            Assert.Equal(90, vm.TotalBalance);
            Assert.Equal(90, vm.TotalForecast);
            Assert.False(vm.IsItemsEmpty);
            await Settle(app);
        }

        [Fact]
        public async Task J8_CreateEditAndSoftDeleteAnAccount()
        {
            await using var app = await StartOnBalances();
            var created = await AddAccount(app, "Bank", AccountType.Bank, "100", categoryGroups: 2);

            var stored = await StoredAccount(created.Id);
            Assert.Equal("Bank", stored.Name);
            // The first account created becomes the default.
            Assert.True(stored.IsDefault);
            var categories = (await GlobalData.DatabaseService.GetCategories(false, created.Id)).ToList();
            // Every category of the two selected groups is stored for the account.
            var expected = created.Categories.Take(2).Sum(g => g.Count());
            Assert.Equal(expected, categories.Count);
            // One top-level category is stored per selected group, and every other category points
            // to a parent within the same set.
            Assert.Equal(2, categories.Count(c => c.ParentCategoryId == null));
            Assert.All(categories.Where(c => c.ParentCategoryId != null), c => Assert.Contains(categories, p => p.Id == c.ParentCategoryId));

            var accounts = await app.GoTo<AccountsViewModel>("AccountsPage");
            // With one bank account there is exactly one group holding one row.
            await AppHarness.Run(accounts.EditCommand, accounts.AccountGroups.Single().Single());
            var edition = await app.ViewModel<AccountEditionViewModel>();
            Assert.Equal("Bank", edition.Name);
            // Editing an existing account offers no category choice.
            Assert.Null(edition.Categories);
            edition.Name = "Main bank";
            await AppHarness.Run(edition.SaveCommand);
            await AppHarness.WaitFor(() => app.CurrentPage is AccountsPage);
            Assert.Equal("Main bank", (await StoredAccount(created.Id)).Name);

            // A second account is needed so that another one can become active once Bank is
            // deleted.
            await AddAccount(app, "Cash", AccountType.Wallet, "5");
            await AppHarness.WaitFor(() => accounts.AccountGroups.Count == 2);
            var bank = accounts.AccountGroups.SelectMany(g => g).Single(a => a.Id == created.Id);
            app.AnswerAlerts(false);
            await AppHarness.Run(accounts.DeleteCommand, bank);
            // With the confirmation declined, the row stays undeleted.
            Assert.False((await StoredAccount(created.Id)).IsDeleted);

            app.AnswerAlerts(true);
            await AppHarness.Run(accounts.DeleteCommand, bank);
            stored = await StoredAccount(created.Id);
            // The delete is soft: the row remains with IsDeleted set, DeletedId set to its own Id,
            // and IsSynced cleared for the next sync.
            Assert.True(stored.IsDeleted);
            Assert.Equal(created.Id, stored.DeletedId);
            Assert.False(stored.IsSynced);
            Assert.DoesNotContain(accounts.AccountGroups.SelectMany(g => g), a => a.Id == created.Id);
            // The deleted account leaves the list, and the remaining Cash account becomes active.
            Assert.Equal("Cash", GlobalData.ActiveAccount.Name);
            await Settle(app);
        }

        [Fact]
        public async Task J8_AccountFormRefusesDuplicatedNamesAndNegativeCreditLimits()
        {
            await using var app = await StartOnBalances();
            await AddAccount(app, "Bank", AccountType.Bank, "100");

            var vm = await app.GoTo<AccountEditionViewModel>("AccountEditionPage");
            vm.ImageIndex = 2;
            vm.InitialBalanceString = "0";
            // " bank " is refused although it differs from "Bank" only in case and surrounding
            // spaces.
            vm.Name = " bank ";
            Assert.NotEmpty(vm.NameErrors);
            Assert.False(vm.SaveCommand.CanExecute(null));
            vm.Name = "Visa";
            vm.AccountType = AccountType.CreditCard;
            // A negative credit limit on a credit card is an error, and 300 clears it.
            vm.CreditLimitString = "-1";
            Assert.NotEmpty(vm.CreditLimitErrors);
            vm.CreditLimitString = "300";
            Assert.Empty(vm.CreditLimitErrors);
            // With image, balance, a new name and a valid limit set, Save becomes possible.
            Assert.True(vm.SaveCommand.CanExecute(null));
            await Settle(app);
        }

        [Fact]
        public async Task J9_MakeAnAccountTheDefault()
        {
            await using var app = await StartOnBalances();
            var first = await AddAccount(app, "First", AccountType.Bank, "1");
            var second = await AddAccount(app, "Second", AccountType.Bank, "2");

            var vm = await app.GoTo<AccountsViewModel>("AccountsPage");
            // Both accounts are Bank accounts, so they sit in a single group.
            var row = vm.AccountGroups.Single().Single(a => a.Id == second.Id);
            // Toggling moves the default flag: it is set on Second, cleared on First, and the
            // database's active account follows.
            await AppHarness.Run(vm.ToggleIsDefaultCommand, row);

            Assert.True(row.IsDefault);
            Assert.False((await StoredAccount(first.Id)).IsDefault);
            Assert.True((await StoredAccount(second.Id)).IsDefault);
            Assert.Equal(second.Id, (await GlobalData.DatabaseService.GetActiveAccount()).Id);

            // Saving the default account under a new name keeps it the default
            await AppHarness.Run(vm.EditCommand, row);
            var edition = await app.ViewModel<AccountEditionViewModel>();
            edition.Name = "Main";
            await AppHarness.Run(edition.SaveCommand);
            await AppHarness.WaitFor(() => app.CurrentPage is AccountsPage);
            // The default flag survives a save under a new name.
            Assert.True((await StoredAccount(second.Id)).IsDefault);
            await Settle(app);
        }

        [Fact]
        public async Task J10_SwitchTheActiveAccountAndAddOneFromTheSelector()
        {
            await using var app = await StartOnBalances();
            await AddAccount(app, "First", AccountType.Bank, "1");
            var second = await AddAccount(app, "Second", AccountType.Wallet, "2");

            var selector = (await app.GoTo<AccountsViewModel>("AccountsPage")).AccountSelector;
            // SelectAccountCommand opens the selector, and picking an account closes it and makes
            // that account active.
            await AppHarness.Run(selector.SelectAccountCommand);
            Assert.True(selector.ShowAccountSelector);
            await AppHarness.Run(selector.SetSelectedAccountCommand, selector.Accounts.Single(a => a.Name == "Second"));
            Assert.False(selector.ShowAccountSelector);
            Assert.Equal(second.Id, GlobalData.ActiveAccount.Id);
            Assert.True(selector.IsAccountSet);

            // The last entry of Accounts does not switch accounts; it opens the account form to
            // add one.
            await AppHarness.Run(selector.SetSelectedAccountCommand, selector.Accounts.Last());
            await AppHarness.WaitFor(() => app.CurrentPage is AccountEditionPage);
            await Settle(app);
        }

        [Fact]
        public async Task J7_AccountDetailShowsTheMonthAndActsOnItsItems()
        {
            await using var app = await StartOnBalances();
            // Four groups are selected so that at least two expense categories exist for
            // categories[0] and [1].
            var account = await AddAccount(app, "Bank", AccountType.Bank, "100", categoryGroups: 4);
            var categories = (await GlobalData.DatabaseService.GetCategories(false, account.Id)).Where(c => c.TransactionType == TransactionType.Expense).ToList();
            var today = DateTime.Today;
            var transaction = new TransactionItem { CategoryId = categories[0].Id, Date = today, Amount = 30 };
            await GlobalData.DatabaseService.AddItemAsync(transaction);
            // The reminder repeats monthly from the 1st of this month with an estimate of 10, so
            // one occurrence falls in the shown month.
            var reminder = new RecurringItem { CategoryId = categories[1].Id, InitialDate = new DateTime(today.Year, today.Month, 1), Frequency = BillFrequency.Monthly, IsActive = true, EstimatedAmount = 10 };
            await GlobalData.DatabaseService.AddItemAsync(reminder);

            var balances = await app.ViewModel<BalancesViewModel>();
            await AppHarness.WaitFor(() => balances.AccountGroups?.Count == 1);
            var rows = await AppHarness.Rows(app.CurrentPage);
            // The balances row bound to the account is found among the built rows, and its tap
            // opens the account detail.
            await AppHarness.Tap(rows.Single(r => r.BindingContext == balances.AccountGroups[0].Single()));
            var vm = await app.ViewModel<AccountDetailViewModel>();

            Assert.Equal("Bank", vm.Account.Name);
            // 100 - 30 = 70.
            Assert.Equal(70, vm.Account.CurrentBalance);
            // The series holds one point per day of the current month.
            Assert.Equal(DateTime.DaysInMonth(today.Year, today.Month), vm.BalanceEvolutionSeries.Count);
            // The month's last point subtracts the reminder's estimate as well: 70 - 10 = 60.
            Assert.Equal(60, vm.BalanceEvolutionSeries.Last().YValue);
            var items = vm.DateItems.SelectMany(g => g).ToList();
            var row = items.OfType<TransactionItemViewModel>().Single();
            var bill = items.OfType<RecurringItemViewModel>().Single();

            app.AnswerAlerts(true);
            // Excluding the occurrence stores one exclusion for the reminder and removes the bill
            // from the list.
            await AppHarness.Run(vm.ExcludeCommand, bill);
            Assert.Single(await GlobalData.DatabaseService.GetExclusions(reminder.Id));
            Assert.Empty(vm.DateItems.SelectMany(g => g).OfType<RecurringItemViewModel>());

            // Back from the editor (..?ItemSaved=true) the detail shows the edited amount
            await AppHarness.Run(vm.EditCommand, row);
            var form = await app.ViewModel<TransactionEditionViewModel>();
            // The amount changes from 30 to 40, so the balance becomes 100 - 40 = 60.
            form.AmountString = "40";
            await AppHarness.Run(form.SaveCommand);
            // The same detail view model is current again; its list is rebuilt, so the row is read
            // anew.
            await app.ViewModel<AccountDetailViewModel>();
            row = vm.DateItems.SelectMany(g => g).OfType<TransactionItemViewModel>().Single();
            Assert.Equal(40, row.Amount);
            Assert.Equal(60, vm.Account.CurrentBalance);

            // The delete confirmation is still answered by the AnswerAlerts(true) set above.
            await AppHarness.Run(vm.DeleteCommand, row);
            Assert.True(((TransactionItem)await GlobalData.DatabaseService.GetItemAsync(transaction.Id, ItemType.Transaction)).IsDeleted);
            // The list is empty because the bill was excluded and the transaction deleted.
            Assert.True(vm.IsItemsEmpty);

            // A plain ContentPage is registered under the route only when no page is known for it,
            // so the Pay navigation can resolve.
            if (Routing.GetOrCreateContent("TransactionEditionPage") == null)
            {
                Routing.RegisterRoute("TransactionEditionPage", typeof(ContentPage));
            }
            await AppHarness.Run(vm.PayCommand, bill);
            // Pay pushes the transaction form on top of the detail page.
            Assert.EndsWith("AccountDetailPage/TransactionEditionPage", app.Shell.CurrentState.Location.OriginalString);
            await Settle(app);
        }
    }
}
