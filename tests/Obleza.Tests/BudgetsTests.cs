/*
 * End-to-end tests drive the budgets feature through its view models inside a started app harness.
 * They open pages by route, run commands as a tap would, and then check both the view model state
 * and the rows stored in the database. The first test starts through Packs.StartWithAccount with a
 * pack argument. It follows one budget from creation through editing, into the summary tab with a
 * seeded expense, and on to deletion. The second test starts without that argument and checks the
 * sample view, the hidden summary button and the editor's validation.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.ItemEdition;
using Obleza.ViewModels.ItemManagement;
using Obleza.ViewModels.Tabs;
using Obleza.Views.UserControls;
using Plugin.InAppBilling;
using Xamarin.Forms;
using Xunit;

namespace Obleza.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose after it, so the cleanup below
    /// runs once per test.
    /// </summary>
    public class BudgetsTests : IDisposable
    {
        [Fact]
        public async Task BudgetIsAddedEditedAndDeletedAndTheSummaryFollowsWhatIsSpentAndLeft()
        {
            // await using disposes the harness when the test ends, including when an assertion
            // throws.
            await using var app = await new AppHarness().Start();
            var account = await Packs.StartWithAccount(app, "budgetspack");
            var db = GlobalData.DatabaseService;
            // An active expense category of the new account; PickCategory hands its Id to the
            // budget editor.
            var food = new CategoryItem { AccountId = account.Id, Name = "Food", TransactionType = TransactionType.Expense, IsActive = true };
            await db.AddItemAsync(food);

            var budgets = await app.GoTo<BudgetsViewModel>("BudgetsPage");
            await AppHarness.Run(budgets.AddItemCommand);
            var edit = await app.ViewModel<BudgetEditionViewModel>();
            edit.AmountString = "500";
            await PickCategory(app, food.Id);
            Assert.Equal(("Food", "500"), (edit.Category.Name, edit.AmountString));
            await AppHarness.Run(edit.SaveCommand);

            budgets = await app.ViewModel<BudgetsViewModel>();
            // Saving returns to the list, which reloads asynchronously, so the test polls for
            // exactly one row instead of reading Items at once.
            await AppHarness.WaitFor(() => budgets.Items?.Count == 1);
            var budget = (BudgetItemViewModel)budgets.Items[0];
            // The test never sets Frequency before the first save, so Monthly is what an untouched
            // editor saves.
            Assert.Equal(("Food", 500d, BillFrequency.Monthly), (budget.CategoryName, budget.Amount, budget.Frequency));

            await AppHarness.Run(budgets.EditCommand, budget);
            edit = await app.ViewModel<BudgetEditionViewModel>();
            Assert.Equal(("Food", "500"), (edit.Category.Name, edit.AmountString));
            edit.AmountString = "400";
            // Weekly from today: today is the first day of its first period
            edit.Frequency = BillFrequency.Weekly;
            await AppHarness.Run(edit.SaveCommand);
            budgets = await app.ViewModel<BudgetsViewModel>();
            // The read goes straight to the database, and Single throws on two rows, so this
            // proves the edit changed the budget rather than adding one.
            Assert.Equal((400d, BillFrequency.Weekly), (await db.GetBudgets(account.Id)).Select(b => (b.Amount, b.Frequency)).Single());

            // A 120 expense dated today falls in the weekly period that starts today. Against the
            // 400 limit the summary should show 120 spent and 400 - 120 = 280 left.
            await db.AddItemAsync(new TransactionItem { CategoryId = food.Id, Amount = 120, Date = DateTime.Today });
            await app.Shell.GoToAsync("//SummaryPage");
            // The summary loads in the background; this waits until its page is current, it holds
            // the one budget and it is no longer busy.
            await AppHarness.WaitFor(() => app.CurrentPage?.BindingContext is SummaryViewModel vm && vm.Budgets.Count == 1 && !vm.IsBusy);
            var summary = (SummaryViewModel)app.CurrentPage.BindingContext;
            var followed = summary.Budgets.Single();
            Assert.Equal((120d, 280d), (followed.CurrentExpense, followed.CurrentAvailable));
            Assert.True(AddBudgetButton(app, summary).IsVisible);
            await AppHarness.Run(summary.AddBudgetCommand);
            // A budget added from the summary opens with no category chosen.
            Assert.Null((await app.ViewModel<BudgetEditionViewModel>()).Category);

            budgets = await app.GoTo<BudgetsViewModel>("BudgetsPage");
            // Answers yes to the delete confirmation the command raises.
            app.AnswerAlerts(true);
            await AppHarness.Run(budgets.DeleteCommand, budgets.Items[0]);
            Assert.Empty(budgets.Items);
            Assert.Empty(await db.GetBudgets(account.Id));
        }

        [Fact]
        public async Task WhileUnpaidTheSamplesShowAndTheFormRejectsBadBudgets()
        {
            await using var app = await new AppHarness().Start();
            await Packs.StartWithAccount(app);

            var budgets = await app.GoTo<BudgetsViewModel>("BudgetsPage");
            var samples = Packs.Descendants(app.CurrentPage).OfType<BudgetSampleView>().Single();
            Assert.True(samples.IsVisible && ((Frame)samples.Content).IsVisible);
            // Only the stack layouts given a bindable items source are the sample lists; each
            // should have built three rows.
            var lists = Packs.Descendants(samples).OfType<StackLayout>().Where(l => BindableLayout.GetItemsSource(l) != null);
            Assert.Equal(new[] { 3, 3 }, lists.Select(l => l.Children.Count));
            // No test purchase is recorded, so running the purchase command leaves the pack
            // unbought.
            await AppHarness.Run(budgets.PurchaseBudgetsCommand);
            Assert.False(budgets.IsBudgetsPackPurchased);
            var summary = await app.GoTo<SummaryViewModel>("//SummaryPage");
            Assert.False(AddBudgetButton(app, summary).IsVisible);

            var edit = await app.GoTo<BudgetEditionViewModel>("BudgetEditionPage");
            // Custom needs a day count, so with every field empty all three fields report errors
            // and save stays disabled.
            edit.Frequency = BillFrequency.Custom;
            Assert.Equal("- " + AppResources.MustSelectCategoryString, edit.CategoryErrors);
            Assert.Equal("- " + AppResources.InvalidAmountString, edit.AmountErrors);
            Assert.NotEmpty(edit.FrequencyDaysErrors);
            Assert.False(edit.SaveCommand.CanExecute(null));
            edit.FrequencyDaysString = "10";
            Assert.Empty(edit.FrequencyDaysErrors);
        }

        /// <summary>
        /// The category picker (the categories part) hands its choice back as it closes.
        /// </summary>
        static async Task PickCategory(AppHarness app, int categoryId)
        {
            await app.Shell.Navigation.PushAsync(new ContentPage());
            // Pushing an empty page and then navigating ".." with the query pops back to the
            // editor and passes it SelectedCategoryId, the same way the picker does when it
            // closes.
            await app.Shell.GoToAsync($"..?SelectedCategoryId={categoryId}");
            await AppHarness.WaitFor(() => app.CurrentPage.BindingContext is BudgetEditionViewModel edit && edit.Category?.Id == categoryId);
        }

        /// <summary>
        /// Finds the one button on the current page bound to the summary's add command; Single
        /// throws if there is none or more than one.
        /// </summary>
        static Button AddBudgetButton(AppHarness app, SummaryViewModel summary) =>
            Packs.Descendants(app.CurrentPage).OfType<Button>().Single(b => b.Command == summary.AddBudgetCommand);

        public void Dispose()
        {
            // Clears any purchase a test recorded, so the next test's purchase checks start from
            // none.
            CrossInAppBilling.ClearTestPurchases();
        }
    }
}
