/*
 * Drives the loans screens through AppHarness: the first test has the loans pack bought and adds,
 * edits, completes and deletes a loan, then checks next-payment dates; the second has no pack and
 * checks the samples, an estimate lowered by an amortisation, and the form's validation.
 * Packs.StartWithAccount brings each test to a started app with one default account and can
 * register a test purchase. Dispose clears those purchases so a pack bought in one test is not
 * bought in the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.ItemEdition;
using Obleza.ViewModels.ItemManagement;
using Obleza.Views.UserControls;
using Plugin.InAppBilling;
using Xamarin.Forms;
using Xunit;

namespace Obleza.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test and calls Dispose after each one, so purchases
    /// are cleared between tests.
    /// </summary>
    public class LoansTests : IDisposable
    {
        [Fact]
        public async Task LoanIsAddedEditedAndDeletedWithItsInstalmentEstimatedAndShownWhenCompleted()
        {
            await using var app = await new AppHarness().Start();
            var account = await Packs.StartWithAccount(app, "loans_pack");
            var db = GlobalData.DatabaseService;

            var loans = await app.GoTo<LoansViewModel>("LoansPage");
            await AppHarness.Run(loans.AddItemCommand);
            var edit = await app.ViewModel<LoanEditionViewModel>();
            edit.LoanName = "Car";
            edit.LoanAmountString = "1200";
            edit.RateString = "6";
            edit.NumberOfPaymentsString = "12";
            // The estimate is waited for rather than read at once. 103.28 is the expected
            // instalment for 1200 at rate 6 over 12 payments; doubling the amount at the edit
            // below doubles it to 206.56.
            await AppHarness.WaitFor(() => edit.EstimatedAmount == 103.28);
            // A double tap on Save stores the loan once.
            await Task.WhenAll(AppHarness.Run(edit.SaveCommand), AppHarness.Run(edit.SaveCommand));

            loans = await app.ViewModel<LoansViewModel>();
            // Items can be null until the list loads. A count of exactly 1 also shows that the two
            // Save runs stored a single loan.
            await AppHarness.WaitFor(() => loans.Items?.Count == 1);
            var loan = (RecurringItemViewModel)loans.Items[0];
            Assert.Equal(("Car", 103.28), (loan.LoanName, loan.EstimatedAmount));

            // The tapped loan is passed as the command parameter, and the edition form it opens is
            // filled from that loan.
            await AppHarness.Run(loans.EditCommand, loan);
            edit = await app.ViewModel<LoanEditionViewModel>();
            Assert.Equal("Car", edit.LoanName);
            edit.LoanAmountString = "2400";
            await AppHarness.WaitFor(() => edit.EstimatedAmount == 206.56);
            await AppHarness.Run(edit.SaveCommand);
            loans = await app.ViewModel<LoansViewModel>();
            // The values are read from the database, and Single shows that editing replaced the
            // loan rather than adding a second one.
            var stored = (await db.GetLoans(account.Id)).Single();
            Assert.Equal((2400d, 6d, 12), (stored.LoanAmount, stored.Rate, stored.NumberOfPayments.Value));

            for (var i = 0; i < 12; i++)
            {
                // One payment a month from twelve months ago to last month, each tied to the loan
                // by RecurringId, brings the paid count to the loan's 12 payments.
                await db.AddItemAsync(new TransactionItem { RecurringId = stored.Id, Amount = 206.56, Date = DateTime.Today.AddMonths(i - 12) });
            }
            // Completed loans are listed only while ShowCompleted is true, so the paid loan
            // appears marked completed and then disappears.
            loans.ShowCompleted = true;
            await AppHarness.WaitFor(() => loans.Items.Count == 1 && ((RecurringItemViewModel)loans.Items[0]).IsCompleted);
            loans.ShowCompleted = false;
            await AppHarness.WaitFor(() => loans.Items.Count == 0);

            loans.ShowCompleted = true;
            await AppHarness.WaitFor(() => loans.Items.Count == 1);
            // The delete asks for confirmation first; answering yes removes the loan from the list
            // and from the database.
            app.AnswerAlerts(true);
            await AppHarness.Run(loans.DeleteCommand, loans.Items[0]);
            Assert.Empty(loans.Items);
            Assert.Empty(await db.GetLoans(account.Id));

            // The next payment follows each loan's own schedule from its first payment.
            await db.AddItemAsync(new RecurringItem { RecurringType = RecurringType.Loan, AccountId = account.Id, LoanName = "Boat", LoanAmount = 900, NumberOfPayments = 9, Frequency = BillFrequency.Quarterly, InitialDate = DateTime.Today.AddMonths(-4) });
            await db.AddItemAsync(new RecurringItem { RecurringType = RecurringType.Loan, AccountId = account.Id, LoanName = "Bike", LoanAmount = 300, NumberOfPayments = 30, Frequency = BillFrequency.Weekly, InitialDate = DateTime.Today.AddDays(-20) });
            loans.ShowCompleted = false;
            // Both loans are unpaid, so they are listed even with ShowCompleted off.
            await AppHarness.WaitFor(() => loans.Items.Count == 2);
            var next = loans.Items.Cast<RecurringItemViewModel>().ToDictionary(l => l.LoanName, l => l.Date);
            // Boat pays quarterly from four months ago, so payments fall at months 0, 3 and 6 and
            // the next is month 6, two months from today. Bike pays weekly from 20 days ago, so
            // payments fall at days 0, 7, 14 and 21, and day 21 is tomorrow.
            Assert.Equal((DateTime.Today.AddMonths(-4).AddMonths(6), DateTime.Today.AddDays(1)), (next["Boat"], next["Bike"]));
        }

        [Fact]
        public async Task WhileUnpaidTheSamplesShowAndTheFormRejectsBadLoans()
        {
            await using var app = await new AppHarness().Start();
            var account = await Packs.StartWithAccount(app);
            // No pack is bought in this test. The loan has no rate, and an amortisation of 600 is
            // recorded against it the same day.
            var loan = new RecurringItem { RecurringType = RecurringType.Loan, AccountId = account.Id, LoanName = "Car", LoanAmount = 1200, NumberOfPayments = 12, Frequency = BillFrequency.Monthly, InitialDate = DateTime.Today };
            await GlobalData.DatabaseService.AddItemAsync(loan);
            await GlobalData.DatabaseService.AddItemAsync(new TransactionItem { RecurringId = loan.Id, Amount = 600, IsAmortization = true, Date = DateTime.Today });

            var loans = await app.GoTo<LoansViewModel>("LoansPage");
            var samples = Packs.Descendants(app.CurrentPage).OfType<LoanSampleView>().Single();
            // While the pack is unpaid, the sample frame is visible and holds two sample loans.
            Assert.True(((Frame)samples.Content).IsVisible);
            Assert.Equal(2, Packs.Descendants(samples).OfType<SampleLoanItemView>().Count());
            await AppHarness.Run(loans.PurchaseLoansCommand);
            // No test purchase was registered, so running the purchase command leaves the pack
            // unbought.
            Assert.False(loans.IsLoansPackPurchased);

            // An amortisation lowers the instalment: the form estimates what the list shows.
            var edit = await app.GoTo<LoanEditionViewModel>($"LoanEditionPage?ItemId={loan.Id}");
            await AppHarness.WaitFor(() => edit.EstimatedAmount != 0);
            // Both values are 50: the 600 left after the amortisation, spread over 12 payments.
            Assert.Equal((50d, 50d), (((RecurringItemViewModel)loans.Items[0]).EstimatedAmount, edit.EstimatedAmount));

            await app.Shell.GoToAsync("..");
            edit = await app.GoTo<LoanEditionViewModel>("LoanEditionPage");
            // " car " differs from the stored "Car" only by case and spaces, and it is still
            // reported as a duplicate name.
            edit.LoanName = " car ";
            edit.RateString = "150";
            edit.NumberOfPaymentsString = "0";
            // A custom frequency needs a day count, and none is given, so the frequency-days field
            // has errors.
            edit.Frequency = BillFrequency.Custom;
            Assert.Contains(AppResources.DuplicatedLoanString, edit.LoanNameErrors);
            Assert.Contains(AppResources.InvalidRateString, edit.RateErrors);
            Assert.NotEmpty(edit.NumberOfPaymentsErrors);
            Assert.NotEmpty(edit.FrequencyDaysErrors);
            // Save stays disabled while any field has errors.
            Assert.False(edit.SaveCommand.CanExecute(null));
        }

        public void Dispose()
        {
            CrossInAppBilling.ClearTestPurchases();
        }
    }

    /// <summary>
    /// What the area's tests share: the start the Balances tab and the welcome walkthrough give,
    /// and a pack bought through the billing stand-in.
    /// </summary>
    static class Packs
    {
        /// <summary>
        /// Waits until the shell shows the Balances route. If that page has no binding context, the
        /// test starts the app's data itself. It then stores a default account and makes it the
        /// active one. A pack name is registered as a test purchase before the purchase service is
        /// initialised again, so the service finds it as bought.
        /// </summary>
        public static async Task<AccountItem> StartWithAccount(AppHarness app, string boughtPack = null)
        {
            await AppHarness.WaitFor(() => app.CurrentPage != null && app.Shell.CurrentState.Location.OriginalString.Contains("BalancesPage"));
            if (app.CurrentPage.BindingContext == null)
            {
                // The Balances tab, which starts the app's data, is not built in yet.
                await GlobalData.InitializeCore();
                await GlobalData.Initialize();
            }
            await AppHarness.WaitFor(() => GlobalData.IsInitialized);

            var account = new AccountItem { Name = "Bank", IsDefault = true };
            await GlobalData.DatabaseService.AddItemAsync(account);
            // The active account is read back from the database, so it is the stored record, and
            // AccountItem's Id is set by the insert above.
            GlobalData.ActiveAccount = await GlobalData.DatabaseService.GetActiveAccount();

            if (boughtPack != null)
            {
                CrossInAppBilling.AddTestPurchase(boughtPack);
                await GlobalData.InAppPurchaseService.InitInAppPurchasesAsync();
            }
            return account;
        }

        /// <summary>
        /// Lazy depth-first walk over logical children: each element is yielded before its own
        /// descendants.
        /// </summary>
        public static IEnumerable<Element> Descendants(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (var descendant in Descendants(child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
