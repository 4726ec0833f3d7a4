using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Messages;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.ItemEdition;
using Obleza.ViewModels.ItemManagement;
using Obleza.ViewModels.Tabs;
using Obleza.ViewModels.Tools;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xunit;

namespace Obleza.Tests
{
    public class CalendarTests
    {
        static readonly DateTime Today = DateTime.Today;

        [Fact]
        public async Task J16_CreateEditAndDeleteAReminderWithItsExclusions()
        {
            using var app = await new AppHarness().Start();
            var category = await SeedAccountAndCategory(app);
            var list = await app.GoTo<RecurringsViewModel>("RecurringsPage");

            await AppHarness.Run(list.AddItemCommand);
            var editor = await app.ViewModel<RecurringEditionViewModel>();
            await PickCategory(app, editor, category.Id);
            editor.AmountString = "750";
            editor.IsPermanent = false;
            editor.NumberOfRepetitionsString = "12";
            await AddExclusion(editor, ExclusionType.Month, Month.August);
            await AddExclusion(editor, ExclusionType.DateRange, rangeStart: new DateTime(2026, 12, 20), rangeEnd: new DateTime(2027, 1, 6));
            await AddExclusion(editor, ExclusionType.DateRangeNonRepetitive, rangeStart: new DateTime(2027, 3, 1), rangeEnd: new DateTime(2027, 3, 31));
            await AppHarness.Run(editor.SaveCommand);

            list = await app.ViewModel<RecurringsViewModel>();
            var item = list.Recurrings.SelectMany(g => g).Single();
            Assert.Equal(750, item.EstimatedAmount);
            var stored = await GlobalData.DatabaseService.DB.Table<RecurringItem>().FirstAsync();
            Assert.Equal((category.Id, 12, RecurringType.Reminder), (stored.CategoryId.Value, stored.NumberOfPayments.Value, stored.RecurringType));
            Assert.Equal(new[] { ExclusionType.Month, ExclusionType.DateRange, ExclusionType.DateRangeNonRepetitive },
                (await GlobalData.DatabaseService.GetExclusions(stored.Id)).Select(e => e.ExclusionType).OrderBy(t => t));

            await AppHarness.Run(list.EditCommand, item);
            editor = await app.ViewModel<RecurringEditionViewModel>();
            editor.AmountString = "800";
            await AppHarness.Run(editor.DeleteExclusionCommand, editor.Exclusions.Single(e => e.ExclusionType == ExclusionType.DateRange));
            var popupShown = ShowPopupAndAnswer<ExclusionEditionViewModel>(vm => vm.ExcludedMonth = Month.July);
            await AppHarness.Run(editor.EditExclusionCommand, editor.Exclusions.Single(e => e.ExclusionType == ExclusionType.Month));
            Assert.True(await popupShown);
            await AppHarness.Run(editor.SaveCommand);

            list = await app.ViewModel<RecurringsViewModel>();
            Assert.Equal(800, list.Recurrings.SelectMany(g => g).Single().EstimatedAmount);
            var exclusions = (await GlobalData.DatabaseService.GetExclusions(stored.Id)).ToList();
            Assert.Equal(2, exclusions.Count);
            Assert.Equal(Month.July, exclusions.Single(e => e.ExclusionType == ExclusionType.Month).ExcludedMonth);

            app.AnswerAlerts(true);
            await AppHarness.Run(list.DeleteCommand, list.Recurrings.SelectMany(g => g).Single());
            Assert.True((await GlobalData.DatabaseService.DB.Table<RecurringItem>().FirstAsync()).IsDeleted);
            Assert.Empty(list.Recurrings);
        }

        [Fact]
        public async Task J17_CalendarShowsTheMonthAndAddsOnTheSelectedDay()
        {
            using var app = await new AppHarness().Start();
            var category = await SeedAccountAndCategory(app);
            await SeedReminder(category, Today, 50);
            var calendar = await OpenCalendar(app);

            var days = calendar.BillsCalendarViewModel.Days;
            Assert.Equal(0, days.Count % 7);
            Assert.Equal(DateTime.DaysInMonth(Today.Year, Today.Month), days.Count(d => d.IsVisible));
            Assert.Equal(Today, calendar.BillsCalendarViewModel.SelectedDay.ItemDate);
            Assert.Equal(50, calendar.SelectedDayRecurrings.Single().EstimatedAmount);

            var otherDay = days.First(d => d.IsVisible && d.ItemDate != Today);
            await AppHarness.Run(calendar.BillsCalendarViewModel.ItemTappedCommand, otherDay);
            await AppHarness.WaitFor(() => calendar.SelectedDayRecurrings == otherDay.Reminders && !calendar.IsBusy);
            Assert.True(otherDay.IsSelected);
            Assert.True(calendar.IsItemsEmpty);

            Assert.Equal($"TransactionEditionPage?SelectedDate={otherDay.ItemDate}", await NavigationSentBy(app, calendar.AddTransactionCommand));
            await AppHarness.Run(calendar.AddReminderCommand);
            var editor = await app.ViewModel<RecurringEditionViewModel>();
            Assert.Equal(otherDay.ItemDate, editor.InitialDate);
        }

        [Fact]
        public async Task J18_PayOpensTheTransactionEditorPrefilledAndTheTransactionMarksItPaid()
        {
            using var app = await new AppHarness().Start();
            var category = await SeedAccountAndCategory(app);
            var reminder = await SeedReminder(category, Today, 50);
            var calendar = await OpenCalendar(app);
            var occurrence = calendar.SelectedDayRecurrings.Single();
            Assert.False(occurrence.IsPaid);

            Assert.Equal($"TransactionEditionPage?RecurringId={reminder.Id}&SelectedDate={Today}&Amount=50", await NavigationSentBy(app, calendar.PayCommand, occurrence));

            await GlobalData.DatabaseService.AddItemAsync(new TransactionItem { CategoryId = category.Id, Date = Today, Amount = 48 });
            MessagingCenter.Send(GlobalData.DatabaseService, "DataUpdated", new DataUpdatedMessage());
            await AppHarness.WaitFor(() => calendar.SelectedDayRecurrings.SingleOrDefault()?.IsPaid == true);
            occurrence = calendar.SelectedDayRecurrings.Single();
            Assert.True(occurrence.IsPaid);
            Assert.Equal(48, occurrence.PaidAmount);
            Assert.True(calendar.IsAnyPaid);
        }

        [Fact]
        public async Task J19_SkipExcludesOnlyThatOccurrence()
        {
            using var app = await new AppHarness().Start();
            var category = await SeedAccountAndCategory(app);
            var reminder = await SeedReminder(category, Today, 50);
            var calendar = await OpenCalendar(app);

            app.AnswerAlerts(false);
            await AppHarness.Run(calendar.ExcludeCommand, calendar.SelectedDayRecurrings.Single());
            Assert.Empty(await GlobalData.DatabaseService.GetExclusions(reminder.Id));

            app.AnswerAlerts(true);
            await AppHarness.Run(calendar.ExcludeCommand, calendar.SelectedDayRecurrings.Single());
            await AppHarness.WaitFor(() => calendar.SelectedDayRecurrings == calendar.BillsCalendarViewModel.SelectedDay.Reminders);
            var exclusion = (await GlobalData.DatabaseService.GetExclusions(reminder.Id)).Single();
            Assert.Equal((ExclusionType.DateRangeNonRepetitive, Today, Today), (exclusion.ExclusionType, exclusion.ExcludedRangeStart, exclusion.ExcludedRangeEnd));
            Assert.Empty(calendar.SelectedDayRecurrings);

            await AppHarness.Run(calendar.NextMonthCommand);
            Assert.Single(calendar.BillsCalendarViewModel.Days.SelectMany(d => d.Reminders));
        }

        [Fact]
        public async Task J20_OverdueListsTheUnpaidBillsOfTheLastSixMonthsToPayOrSkip()
        {
            using var app = await new AppHarness().Start();
            var category = await SeedAccountAndCategory(app);
            var first = new DateTime(Today.Year, Today.Month, 1);
            var reminder = await SeedReminder(category, first.AddMonths(-9), 20);
            await GlobalData.DatabaseService.AddItemAsync(new TransactionItem { CategoryId = category.Id, Date = first.AddMonths(-2), Amount = 20 });
            var overdue = await app.GoTo<OverdueViewModel>("OverduePage");

            var dates = overdue.DateItems.Select(g => g.Key).ToList();
            int expected = Today.Day > 1 ? 6 : 5;
            Assert.Equal(expected, dates.Count);
            Assert.Equal(first.AddMonths(-6), dates.First());
            Assert.DoesNotContain(first.AddMonths(-2), dates);
            Assert.Equal(20 * expected, overdue.RemindersTotal);

            var oldest = (RecurringItemViewModel)overdue.DateItems.First().Single();
            Assert.Equal($"TransactionEditionPage?RecurringId={reminder.Id}&SelectedDate={oldest.Date}&Amount=20", await NavigationSentBy(app, overdue.PayCommand, oldest));

            app.AnswerAlerts(true);
            await AppHarness.Run(overdue.ExcludeCommand, oldest);
            Assert.Equal(expected - 1, overdue.DateItems.Count);
            Assert.Equal(20 * (expected - 1), overdue.RemindersTotal);
        }

        [Fact]
        public async Task TheEditorRefusesAReminderWithoutCategoryAmountDaysOrRepetitions()
        {
            using var app = await new AppHarness().Start();
            var category = await SeedAccountAndCategory(app);
            var editor = await app.GoTo<RecurringEditionViewModel>("RecurringEditionPage");

            Assert.False(editor.SaveCommand.CanExecute(null));
            await PickCategory(app, editor, category.Id);
            editor.AmountString = "0";
            Assert.False(editor.SaveCommand.CanExecute(null));
            editor.AmountString = "10";
            Assert.True(editor.SaveCommand.CanExecute(null));

            editor.Frequency = BillFrequency.Custom;
            Assert.False(editor.SaveCommand.CanExecute(null));
            editor.FrequencyDaysString = "10";
            editor.IsPermanent = false;
            editor.NumberOfRepetitionsString = "0";
            Assert.False(editor.SaveCommand.CanExecute(null));
            editor.IsPermanent = true;
            Assert.True(editor.SaveCommand.CanExecute(null));

            await AppHarness.Run(editor.SaveCommand);
            var stored = await GlobalData.DatabaseService.DB.Table<RecurringItem>().FirstAsync();
            Assert.Equal((BillFrequency.Custom, 10, (int?)null), (stored.Frequency, stored.FrequencyDays, stored.NumberOfPayments));
        }

        [Fact]
        public async Task TheExclusionPopupRefusesADuplicateAndCancelKeepsNothing()
        {
            using var app = await new AppHarness().Start();
            await SeedAccountAndCategory(app);
            var editor = await app.GoTo<RecurringEditionViewModel>("RecurringEditionPage");
            await AddExclusion(editor, ExclusionType.Month, Month.August);
            await AddExclusion(editor, ExclusionType.DateRange, rangeStart: new DateTime(2026, 12, 20), rangeEnd: new DateTime(2027, 1, 6));

            bool accepted = true;
            var popupShown = ShowPopupAndAnswer<ExclusionEditionViewModel>(vm =>
            {
                vm.ExcludedMonth = Month.August;
                accepted = vm.OkCommand.CanExecute(null);
            }, cancel: true);
            await AppHarness.Run(editor.AddExclusionCommand);
            await popupShown;

            Assert.False(accepted);
            Assert.Equal(2, editor.Exclusions.Count);
        }

        [Fact]
        public async Task ExclusionRulesHideTheOccurrencesTheyCover()
        {
            using var app = await new AppHarness().Start();
            var category = await SeedAccountAndCategory(app);
            var first = new DateTime(Today.Year, Today.Month, 1);
            var reminder = await SeedReminder(category, first, 5);
            await AddStoredExclusion(reminder, ExclusionType.Month, month: (Month)first.AddMonths(1).Month);
            await AddStoredExclusion(reminder, ExclusionType.DateRange, first.AddMonths(2), first.AddMonths(2));
            await AddStoredExclusion(reminder, ExclusionType.DateRangeNonRepetitive, first.AddMonths(3), first.AddMonths(3));
            var calendar = await OpenCalendar(app);

            var shown = new System.Collections.Generic.List<bool>();
            for (int month = 0; month <= 15; month++)
            {
                shown.Add(calendar.BillsCalendarViewModel.Days.Any(d => d.Reminders.Any()));
                await AppHarness.Run(calendar.NextMonthCommand);
            }

            var hidden = Enumerable.Range(0, 16).Where(m => !shown[m]).ToArray();
            Assert.Equal(new[] { 1, 2, 3, 13, 14 }, hidden);
        }

        /// <summary>
        /// Opens the Calendar tab and waits until the selected day's reminders are shown.
        /// </summary>
        static async Task<CalendarViewModel> OpenCalendar(AppHarness app)
        {
            var calendar = await app.GoTo<CalendarViewModel>("//CalendarPage");
            Console.WriteLine($"DBG sel={calendar.BillsCalendarViewModel.SelectedDay?.ItemDate} days={calendar.BillsCalendarViewModel.Days?.Count} rec={calendar.SelectedDayRecurrings?.Count} busy={calendar.IsBusy} acc={GlobalData.AccountSelector.Account?.Id}");
            await AppHarness.WaitFor(() => calendar.SelectedDayRecurrings == calendar.BillsCalendarViewModel.SelectedDay?.Reminders && !calendar.IsBusy);
            return calendar;
        }

        /// <summary>
        /// Waits for the app to reach the Balances tab, then stores an account and an expense category.
        /// </summary>
        static async Task<CategoryItem> SeedAccountAndCategory(AppHarness app)
        {
            await AppHarness.WaitFor(() => app.Shell.CurrentState.Location.OriginalString.Contains("BalancesPage"));
            if (app.CurrentPage.BindingContext == null)
            {
                // The Balances tab is not built in: do what it does when it appears.
                await GlobalData.InitializeCore();
            }
            await AppHarness.WaitFor(() => GlobalData.SelectedDate != default);
            var db = GlobalData.DatabaseService;
            int accountId = await db.AddItemAsync(new AccountItem { Name = "Bank", IsDefault = true, InitialBalance = 1000 });
            var category = new CategoryItem { Name = "Rent", AccountId = accountId, ImageIndex = 1, IsActive = true, TransactionType = TransactionType.Expense };
            await db.AddItemAsync(category);
            GlobalData.ActiveAccount = await db.GetActiveAccount();
            await GlobalData.AccountSelector.Initialize();
            return category;
        }

        static async Task<RecurringItem> SeedReminder(CategoryItem category, DateTime initialDate, double amount)
        {
            var reminder = new RecurringItem { CategoryId = category.Id, InitialDate = initialDate, Frequency = BillFrequency.Monthly, EstimatedAmount = amount, RecurringType = RecurringType.Reminder };
            await GlobalData.DatabaseService.AddItemAsync(reminder);
            return reminder;
        }

        static Task AddStoredExclusion(RecurringItem reminder, ExclusionType type, DateTime start = default, DateTime end = default, Month month = default)
        {
            return GlobalData.DatabaseService.AddItemAsync(new RecurringExclusionItem { RecurringId = reminder.Id, ExclusionType = type, ExcludedMonth = month, ExcludedRangeStart = start, ExcludedRangeEnd = end });
        }

        /// <summary>
        /// Taps the category, and hands one back as the category picker does (..?SelectedCategoryId=).
        /// </summary>
        static async Task PickCategory(AppHarness app, RecurringEditionViewModel editor, int categoryId)
        {
            Routing.UnRegisterRoute("CategorySelectionPage");
            Routing.RegisterRoute("CategorySelectionPage", typeof(ContentPage));
            await AppHarness.Run(editor.SelectCategoryCommand);
            await app.Shell.GoToAsync($"..?SelectedCategoryId={categoryId}");
            await AppHarness.WaitFor(() => editor.Category?.Id == categoryId);
        }

        static async Task AddExclusion(RecurringEditionViewModel editor, ExclusionType type, Month month = Month.January, DateTime rangeStart = default, DateTime rangeEnd = default)
        {
            var popupShown = ShowPopupAndAnswer<ExclusionEditionViewModel>(vm =>
            {
                vm.ExclusionType = type;
                vm.ExcludedMonth = month;
                vm.ExcludedRangeStart = rangeStart;
                vm.ExcludedRangeEnd = rangeEnd;
            });
            await AppHarness.Run(editor.AddExclusionCommand);
            Assert.True(await popupShown, "OK was disabled");
        }

        /// <summary>
        /// Waits for the next popup, fills it in and taps OK (or Cancel).
        /// </summary>
        static Task<bool> ShowPopupAndAnswer<TViewModel>(Action<TViewModel> fill, bool cancel = false)
        {
            var shown = new TaskCompletionSource<bool>();
            var subscriber = new object();
            MessagingCenter.Subscribe<BasePopup>(subscriber, "Xamarin.CommunityToolkit.ShowPopup", popup =>
            {
                MessagingCenter.Unsubscribe<BasePopup>(subscriber, "Xamarin.CommunityToolkit.ShowPopup");
                var vm = (TViewModel)popup.BindingContext;
                fill(vm);
                var ok = (ICommand)typeof(TViewModel).GetProperty("OkCommand").GetValue(vm);
                var close = (ICommand)typeof(TViewModel).GetProperty("CloseCommand").GetValue(vm);
                if (cancel || !ok.CanExecute(null))
                {
                    close.Execute(null);
                    shown.SetResult(cancel);
                    return;
                }
                ok.Execute(null);
                shown.SetResult(true);
            });
            return shown.Task;
        }

        /// <summary>
        /// The route a command navigates to, without leaving the page.
        /// </summary>
        static async Task<string> NavigationSentBy(AppHarness app, ICommand command, object parameter = null)
        {
            Routing.UnRegisterRoute("TransactionEditionPage");
            Routing.RegisterRoute("TransactionEditionPage", typeof(ContentPage));
            string target = null;
            EventHandler<ShellNavigatingEventArgs> record = (sender, e) => { target = e.Target.Location.OriginalString; e.Cancel(); };
            app.Shell.Navigating += record;
            await AppHarness.Run(command, parameter);
            app.Shell.Navigating -= record;
            return target;
        }
    }
}
