/*
 * Tests of reminders (recurring items), their exclusions, the calendar tab and the overdue list.
 * Each test runs against its own harness, seeded with one default account and one Rent expense
 * category. Tests reach pages by Shell route, run commands as taps do, and compare the view models
 * with the rows in the database. Helpers answer the exclusion popup through the toolkit's
 * ShowPopup message and pick categories through the real selection page. Another helper captures
 * the route a command navigates to while cancelling that navigation. Expected dates are built from
 * Today, so months and counts follow the day the tests run.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows.Input;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Messages;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.ItemEdition;
using Obleza.ViewModels.ItemManagement;
using Obleza.ViewModels.Selection;
using Obleza.ViewModels.Tabs;
using Obleza.ViewModels.Tools;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xunit;

namespace Obleza.Tests
{
    /// <summary>
    /// IAsyncLifetime gives each test an async setup and teardown; xUnit creates a fresh instance
    /// per test, so app and category belong to that one test.
    /// </summary>
    public class CalendarTests : IAsyncLifetime
    {
        /// <summary>
        /// Taken once for the class, so every comparison in a run uses the same day.
        /// </summary>
        static readonly DateTime Today = DateTime.Today;

        AppHarness app;
        CategoryItem category;

        static Services.DatabaseService Db => GlobalData.DatabaseService;

        public async Task InitializeAsync()
        {
            // The harness is started before seeding, because the seed writes through the global
            // database service and account selector.
            app = await new AppHarness().Start();
            category = await SeedAccountAndCategory();
        }

        // Leaves the pages the test opened, so their view models stop listening for data changes.
        public async Task DisposeAsync()
        {
            await app.Shell.GoToAsync("//BalancesPage");
            await app.DisposeAsync();
        }

        [Fact]
        public async Task J16_CreateEditAndDeleteAReminderWithExclusions()
        {
            var list = await app.GoTo<RecurringsViewModel>("RecurringsPage");

            // IsPermanent false makes the repetition count apply; it is stored below as
            // NumberOfPayments 12.
            await AppHarness.Run(list.AddItemCommand);
            var editor = await app.ViewModel<RecurringEditionViewModel>();
            await PickCategory(editor, category.Id);
            editor.AmountString = "750";
            editor.IsPermanent = false;
            editor.NumberOfRepetitionsString = "12";
            await AddExclusion(editor, ExclusionType.Month, Month.August);
            bool duplicateAccepted = true;
            // A second August exclusion is a duplicate. The fill records whether OK could run and
            // cancel is forced, so the assertion needs both that no OK was sent and that OK was
            // disabled.
            var popupShown = AnswerPopup(vm => { vm.ExcludedMonth = Month.August; duplicateAccepted = vm.OkCommand.CanExecute(null); }, cancel: true);
            await AppHarness.Run(editor.AddExclusionCommand);
            Assert.False(await popupShown || duplicateAccepted);
            Assert.Single(editor.Exclusions);
            // This range crosses the year end; the next popup tries the same range with the type
            // set first.
            await AddExclusion(editor, ExclusionType.DateRange, rangeStart: new DateTime(2026, 12, 20), rangeEnd: new DateTime(2027, 1, 6));
            // The same range is refused when the type is picked before the dates too
            string rangeError = null;
            popupShown = AnswerPopup(vm =>
            {
                vm.ExclusionType = ExclusionType.DateRange;
                vm.ExcludedRangeStart = new DateTime(2026, 12, 20);
                vm.ExcludedRangeEnd = new DateTime(2027, 1, 6);
                // Read after both dates are set, so the duplicate check has the whole range to
                // compare.
                rangeError = vm.IsValidRangeErrors;
            });
            await AppHarness.Run(editor.AddExclusionCommand);
            Assert.False(await popupShown);
            Assert.Equal($"- {AppResources.DuplicatedExclusionString}", rangeError);
            await AddExclusion(editor, ExclusionType.DateRangeNonRepetitive, rangeStart: new DateTime(2027, 3, 1), rangeEnd: new DateTime(2027, 3, 31));
            await AppHarness.Run(editor.SaveCommand);

            list = await app.ViewModel<RecurringsViewModel>();
            // Recurrings is grouped; Single().Single() asserts one group holding one reminder.
            var item = list.Recurrings.Single().Single();
            Assert.Equal(750, item.EstimatedAmount);
            var stored = await Db.DB.Table<RecurringItem>().FirstAsync();
            // CategoryId and NumberOfPayments are nullable in the row, hence .Value.
            Assert.Equal((category.Id, 12, RecurringType.Reminder), (stored.CategoryId.Value, stored.NumberOfPayments.Value, stored.RecurringType));
            Assert.Equal(new[] { ExclusionType.Month, ExclusionType.DateRange, ExclusionType.DateRangeNonRepetitive },
                (await Db.GetExclusions(stored.Id)).Select(e => e.ExclusionType).OrderBy(t => t));

            await AppHarness.Run(list.EditCommand, item);
            editor = await app.ViewModel<RecurringEditionViewModel>();
            editor.AmountString = "800";
            // The yearly range is removed; the month exclusion is then reopened through the popup
            // and changed to July.
            await AppHarness.Run(editor.DeleteExclusionCommand, editor.Exclusions.Single(e => e.ExclusionType == ExclusionType.DateRange));
            popupShown = AnswerPopup(vm => vm.ExcludedMonth = Month.July);
            await AppHarness.Run(editor.EditExclusionCommand, editor.Exclusions.Single(e => e.ExclusionType == ExclusionType.Month));
            Assert.True(await popupShown);
            await AppHarness.Run(editor.SaveCommand);

            list = await app.ViewModel<RecurringsViewModel>();
            Assert.Equal(800, list.Recurrings.Single().Single().EstimatedAmount);
            var exclusions = (await Db.GetExclusions(stored.Id)).ToList();
            // Left are the July month exclusion and the non-repetitive March range.
            Assert.Equal(2, exclusions.Count);
            Assert.Equal(Month.July, exclusions.Single(e => e.ExclusionType == ExclusionType.Month).ExcludedMonth);

            app.AnswerAlerts(true);
            // Counts each replacement of Recurrings so the test can wait for both reloads before
            // checking the list.
            int loads = 0;
            list.PropertyChanged += (sender, e) => loads += e.PropertyName == nameof(list.Recurrings) ? 1 : 0;
            await AppHarness.Run(list.DeleteCommand, list.Recurrings.Single().Single());
            // The delete reloads the list, then again on the DataUpdated message it sends.
            await AppHarness.WaitFor(() => loads == 2);
            // The row remains with IsDeleted set; the list no longer shows it.
            Assert.True((await Db.DB.Table<RecurringItem>().FirstAsync()).IsDeleted);
            Assert.Empty(list.Recurrings);
        }

        [Fact]
        public async Task J17_CalendarShowsTheMonthAndAddsOnTheSelectedDay()
        {
            // A monthly reminder starting today, so today's cell holds one occurrence.
            await SeedReminder(Today, 50);
            var calendar = await OpenCalendar();

            var days = calendar.BillsCalendarViewModel.Days;
            // Days fills whole weeks; padding days outside the month are hidden, so exactly the
            // month's days are visible, for example 31 out of 35 or 42 cells.
            Assert.Equal(0, days.Count % 7);
            Assert.Equal(DateTime.DaysInMonth(Today.Year, Today.Month), days.Count(d => d.IsVisible));
            Assert.Equal(Today, calendar.BillsCalendarViewModel.SelectedDay.ItemDate);
            Assert.Equal(50, calendar.SelectedDayRecurrings.Single().EstimatedAmount);

            // The reminder recurs only on today's day of the month, so any other visible day is
            // empty, which is why IsItemsEmpty holds after the tap.
            var otherDay = days.First(d => d.IsVisible && d.ItemDate != Today);
            await AppHarness.Run(calendar.BillsCalendarViewModel.ItemTappedCommand, otherDay);
            // The calendar binds the same Reminders collection of the tapped day, so the test
            // compares references rather than contents.
            await AppHarness.WaitFor(() => calendar.SelectedDayRecurrings == otherDay.Reminders && !calendar.IsBusy);
            Assert.True(otherDay.IsSelected);
            Assert.True(calendar.IsItemsEmpty);

            // Adding a transaction carries the selected day in the route.
            Assert.Equal($"TransactionEditionPage?SelectedDate={otherDay.ItemDate}", await NavigationSentBy(calendar.AddTransactionCommand));
            await AppHarness.Run(calendar.AddReminderCommand);
            var editor = await app.ViewModel<RecurringEditionViewModel>();
            // Adding a reminder opens the editor with the tapped day as its start date.
            Assert.Equal(otherDay.ItemDate, editor.InitialDate);
        }

        [Fact]
        public async Task J18_PayOpensTheTransactionEditorPrefilledAndTheTransactionMarksItPaid()
        {
            var reminder = await SeedReminder(Today, 50);
            var calendar = await OpenCalendar();
            var occurrence = calendar.SelectedDayRecurrings.Single();
            Assert.False(occurrence.IsPaid);

            // Pay carries the reminder Id, the occurrence date and the estimated 50 as the amount.
            Assert.Equal($"TransactionEditionPage?RecurringId={reminder.Id}&SelectedDate={Today}&Amount=50", await NavigationSentBy(calendar.PayCommand, occurrence));

            await Db.AddItemAsync(new TransactionItem { CategoryId = category.Id, Date = Today, Amount = 48 });
            // The test sends DataUpdated by hand after the direct write, so the calendar reloads
            // and links the 48 expense of the same category and day to the occurrence.
            MessagingCenter.Send(GlobalData.DatabaseService, "DataUpdated", new DataUpdatedMessage());
            await AppHarness.WaitFor(() => calendar.SelectedDayRecurrings.SingleOrDefault()?.IsPaid == true && calendar.IsAnyPaid);
            // The paid amount is the transaction's 48, not the estimated 50.
            Assert.Equal(48, calendar.SelectedDayRecurrings.Single().PaidAmount);
        }

        [Fact]
        public async Task J19_SkipExcludesOnlyThatOccurrence()
        {
            var reminder = await SeedReminder(Today, 50);
            var calendar = await OpenCalendar();

            // Answering no to the confirmation writes no exclusion.
            app.AnswerAlerts(false);
            await AppHarness.Run(calendar.ExcludeCommand, calendar.SelectedDayRecurrings.Single());
            Assert.Empty(await Db.GetExclusions(reminder.Id));

            app.AnswerAlerts(true);
            await AppHarness.Run(calendar.ExcludeCommand, calendar.SelectedDayRecurrings.Single());
            await AppHarness.WaitFor(() => calendar.SelectedDayRecurrings == calendar.BillsCalendarViewModel.SelectedDay.Reminders);
            var exclusion = (await Db.GetExclusions(reminder.Id)).Single();
            // Skip stores a non-repeating range starting and ending on the occurrence date.
            Assert.Equal((ExclusionType.DateRangeNonRepetitive, Today, Today), (exclusion.ExclusionType, exclusion.ExcludedRangeStart, exclusion.ExcludedRangeEnd));
            Assert.Empty(calendar.SelectedDayRecurrings);

            await AppHarness.Run(calendar.NextMonthCommand);
            // Next month still has its one occurrence, so only that single date was excluded.
            Assert.Single(calendar.BillsCalendarViewModel.Days.SelectMany(d => d.Reminders));
        }

        [Fact]
        public async Task J20_OverdueListsTheUnpaidBillsOfTheLastSixMonthsToPayOrSkip()
        {
            var first = new DateTime(Today.Year, Today.Month, 1);
            // A monthly reminder of 20 on the 1st, started nine months back.
            var reminder = await SeedReminder(first.AddMonths(-9), 20);
            // This transaction pays the occurrence two months back.
            await Db.AddItemAsync(new TransactionItem { CategoryId = category.Id, Date = first.AddMonths(-2), Amount = 20 });
            var more = await app.GoTo<MoreViewModel>("//MorePage");
            await AppHarness.Run(more.NavigateToOverdueCommand);
            var overdue = await app.ViewModel<OverdueViewModel>();

            var dates = overdue.DateItems.Select(g => g.Key).ToList();
            // On the 15th, the unpaid occurrences fall in months -6, -5, -4, -3, -1 and 0: month
            // -2 is paid, and months -9 to -7 lie outside the six-month window. That gives 6 and a
            // total of 120. On the 1st, today's occurrence is not yet overdue, leaving 5.
            int expected = Today.Day > 1 ? 6 : 5;
            Assert.Equal(expected, dates.Count);
            Assert.Equal(first.AddMonths(-6), dates.First());
            Assert.DoesNotContain(first.AddMonths(-2), dates);
            Assert.Equal(20 * expected, overdue.RemindersTotal);

            // Groups are keyed by date with the oldest first, and each group holds one occurrence
            // here.
            var oldest = (RecurringItemViewModel)overdue.DateItems.First().Single();
            Assert.Equal($"TransactionEditionPage?RecurringId={reminder.Id}&SelectedDate={oldest.Date}&Amount=20", await NavigationSentBy(overdue.PayCommand, oldest));

            // The page lists a row per unpaid bill; Skip on a row excludes it and the list follows
            var rows = await AppHarness.Rows(app.CurrentPage);
            Assert.Equal(expected, rows.Count(r => r.BindingContext is RecurringItemViewModel));
            app.AnswerAlerts(true);
            // Skip on the oldest row, answered yes, removes its date group and takes 20 off the
            // total.
            await AppHarness.Tap(rows.Single(r => r.BindingContext == oldest), overdue.ExcludeCommand);
            Assert.Equal(expected - 1, overdue.DateItems.Count);
            Assert.Equal(20 * (expected - 1), overdue.RemindersTotal);
            rows = await AppHarness.Rows(app.CurrentPage);
            Assert.Equal(expected - 1, rows.Count(r => r.BindingContext is RecurringItemViewModel));
        }

        [Fact]
        public async Task TheEditorRefusesAReminderWithoutCategoryAmountDaysOrRepetitions()
        {
            var editor = await app.GoTo<RecurringEditionViewModel>("RecurringEditionPage");

            // A fresh editor has no category and no amount, so save is refused.
            Assert.False(editor.SaveCommand.CanExecute(null));
            await PickCategory(editor, category.Id);
            // An amount of 0 is refused; 10 is accepted.
            editor.AmountString = "0";
            Assert.False(editor.SaveCommand.CanExecute(null));
            editor.AmountString = "10";
            Assert.True(editor.SaveCommand.CanExecute(null));

            // Custom frequency needs FrequencyDays before save is allowed.
            editor.Frequency = BillFrequency.Custom;
            Assert.False(editor.SaveCommand.CanExecute(null));
            editor.FrequencyDaysString = "10";
            editor.IsPermanent = false;
            // A non-permanent reminder with 0 repetitions is refused; switching back to permanent
            // makes the count irrelevant.
            editor.NumberOfRepetitionsString = "0";
            Assert.False(editor.SaveCommand.CanExecute(null));
            editor.IsPermanent = true;
            Assert.True(editor.SaveCommand.CanExecute(null));

            await AppHarness.Run(editor.SaveCommand);
            var stored = await Db.DB.Table<RecurringItem>().FirstAsync();
            // A permanent reminder stores no number of payments.
            Assert.Equal((BillFrequency.Custom, 10, (int?)null), (stored.Frequency, stored.FrequencyDays, stored.NumberOfPayments));
        }

        [Fact]
        public async Task ExclusionRulesHideTheOccurrencesTheyCover()
        {
            var first = new DateTime(Today.Year, Today.Month, 1);
            var reminder = await SeedReminder(first, 5);
            // The month exclusion repeats every year and hides next month. The DateRange two
            // months ahead repeats yearly. The non-repeating range three months ahead hides its
            // date once.
            await AddStoredExclusion(reminder, ExclusionType.Month, month: (Month)first.AddMonths(1).Month);
            await AddStoredExclusion(reminder, ExclusionType.DateRange, first.AddMonths(2), first.AddMonths(2));
            await AddStoredExclusion(reminder, ExclusionType.DateRangeNonRepetitive, first.AddMonths(3), first.AddMonths(3));
            // A yearly range on a leap day, which other years end on 28 February
            await AddStoredExclusion(reminder, ExclusionType.DateRange, new DateTime(2024, 2, 29), new DateTime(2024, 2, 29));
            var calendar = await OpenCalendar();

            var hidden = new List<int>();
            // Index 0 is the current month; each pass records whether the shown month has no
            // occurrence, then moves forward.
            for (int month = 0; month < 16; month++)
            {
                if (!calendar.BillsCalendarViewModel.Days.Any(d => d.Reminders.Any()))
                {
                    hidden.Add(month);
                }
                await AppHarness.Run(calendar.NextMonthCommand);
            }
            // Months 1, 2 and 3 are hidden by the three rules; 13 and 14 are the yearly rules a
            // year on. The leap-day range covers no 1st of a month, so it must add nothing.
            Assert.Equal(new[] { 1, 2, 3, 13, 14 }, hidden);
        }

        // The Calendar tab, once today and its reminders are shown.
        async Task<CalendarViewModel> OpenCalendar()
        {
            var calendar = await app.GoTo<CalendarViewModel>("//CalendarPage");
            var selected = calendar.BillsCalendarViewModel;
            // Waits until today is selected, the list is bound to its reminders, and loading has
            // finished.
            await AppHarness.WaitFor(() => selected.SelectedDay?.ItemDate == Today && calendar.SelectedDayRecurrings == selected.SelectedDay.Reminders && !calendar.IsBusy);
            return calendar;
        }

        /// <summary>
        /// Seeds a default account with a 1000 opening balance and an active Rent expense category,
        /// then makes it the active account so pages read it.
        /// </summary>
        static async Task<CategoryItem> SeedAccountAndCategory()
        {
            int accountId = await Db.AddItemAsync(new AccountItem { Name = "Bank", IsDefault = true, InitialBalance = 1000 });
            var category = new CategoryItem { Name = "Rent", AccountId = accountId, ImageIndex = 1, IsActive = true, TransactionType = TransactionType.Expense };
            await Db.AddItemAsync(category);
            GlobalData.ActiveAccount = await Db.GetActiveAccount();
            await GlobalData.AccountSelector.Initialize();
            return category;
        }

        /// <summary>
        /// A monthly reminder in the seeded category, written directly to the database.
        /// </summary>
        async Task<RecurringItem> SeedReminder(DateTime initialDate, double amount)
        {
            var reminder = new RecurringItem { CategoryId = category.Id, InitialDate = initialDate, Frequency = BillFrequency.Monthly, EstimatedAmount = amount, RecurringType = RecurringType.Reminder };
            await Db.AddItemAsync(reminder);
            return reminder;
        }

        /// <summary>
        /// Writes the exclusion row directly; fields that do not apply to the type keep their
        /// default values.
        /// </summary>
        static Task AddStoredExclusion(RecurringItem reminder, ExclusionType type, DateTime start = default, DateTime end = default, Month month = default)
        {
            return Db.AddItemAsync(new RecurringExclusionItem { RecurringId = reminder.Id, ExclusionType = type, ExcludedMonth = month, ExcludedRangeStart = start, ExcludedRangeEnd = end });
        }

        // Taps the category and picks it on the category selection page.
        async Task PickCategory(RecurringEditionViewModel editor, int categoryId)
        {
            await AppHarness.Run(editor.SelectCategoryCommand);
            var selection = await app.ViewModel<CategorySelectionViewModel>();
            // Categories are grouped, so the groups are flattened to find the one with the given
            // Id.
            await AppHarness.Run(selection.SelectedCommand, selection.Categories.SelectMany(g => g).First(c => c.Id == categoryId));
            // The editor receives the choice after navigating back, so the test waits for it.
            await AppHarness.WaitFor(() => editor.Category?.Id == categoryId);
        }

        /// <summary>
        /// Every popup field is set whatever the type; the assertion requires the popup to accept
        /// with OK.
        /// </summary>
        static async Task AddExclusion(RecurringEditionViewModel editor, ExclusionType type, Month month = Month.January, DateTime rangeStart = default, DateTime rangeEnd = default)
        {
            var popupShown = AnswerPopup(vm =>
            {
                vm.ExclusionType = type;
                vm.ExcludedMonth = month;
                vm.ExcludedRangeStart = rangeStart;
                vm.ExcludedRangeEnd = rangeEnd;
            });
            await AppHarness.Run(editor.AddExclusionCommand);
            Assert.True(await popupShown);
        }

        // Waits for the exclusion popup, fills it in and taps OK (Cancel if asked, or if OK is disabled).
        static Task<bool> AnswerPopup(Action<ExclusionEditionViewModel> fill, bool cancel = false)
        {
            // The subscription must exist before the command opens the popup, so the returned task
            // is created before AppHarness.Run.
            var answered = new TaskCompletionSource<bool>();
            var subscriber = new object();
            MessagingCenter.Subscribe<BasePopup>(subscriber, "Xamarin.CommunityToolkit.ShowPopup", popup =>
            {
                // Unsubscribing on the first message means each call answers exactly one popup.
                MessagingCenter.Unsubscribe<BasePopup>(subscriber, "Xamarin.CommunityToolkit.ShowPopup");
                var vm = (ExclusionEditionViewModel)popup.BindingContext;
                fill(vm);
                bool ok = !cancel && vm.OkCommand.CanExecute(null);
                (ok ? vm.OkCommand : vm.CloseCommand).Execute(null);
                // The result is true only when OK ran.
                answered.SetResult(ok);
            });
            return answered.Task;
        }

        // The route a command navigates to (a stand-in page is registered under it), without leaving the page.
        async Task<string> NavigationSentBy(ICommand command, object parameter = null)
        {
            Routing.UnRegisterRoute("TransactionEditionPage");
            // The route is registered to a plain ContentPage so Shell can resolve it.
            Routing.RegisterRoute("TransactionEditionPage", typeof(ContentPage));
            string target = null;
            // The handler records the target and cancels, so the current page stays in place.
            EventHandler<ShellNavigatingEventArgs> record = (sender, e) => { target = e.Target.Location.OriginalString; e.Cancel(); };
            app.Shell.Navigating += record;
            await AppHarness.Run(command, parameter);
            app.Shell.Navigating -= record;
            // The route is removed afterwards so later navigation is unaffected.
            Routing.UnRegisterRoute("TransactionEditionPage");
            return target;
        }
    }
}
