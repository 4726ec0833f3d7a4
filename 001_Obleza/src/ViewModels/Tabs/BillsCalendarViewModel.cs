/*
 * Builds a month grid of bill reminders for the account chosen in GlobalData.AccountSelector.
 * InitializeAsync loads the month's reminders and gives each one the projected balance of its day
 * and whether that balance covers it. It then lays the days out in whole weeks that start on the
 * culture's first weekday and sets the summary flags. SelectedDay, SetSelectedDay and taps keep
 * one visible day marked as selected.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Helpers.ModelHelpers;
using Obleza.ViewModels.DataDisplay;
using Xamarin.CommunityToolkit.ObjectModel;

namespace Obleza.ViewModels.Tabs
{
    /// <summary>
    /// The bills calendar: the weeks of a month, each day with the reminders that fall on it.
    /// Days of the neighbouring months fill the first and last weeks and are not visible.
    /// </summary>
    public class BillsCalendarViewModel : ObservableObject
    {
        private ObservableRangeCollection<CalendarItemViewModel> _days = new ObservableRangeCollection<CalendarItemViewModel>();
        private CalendarItemViewModel _selectedDay;
        private bool _isAnySyncPending;
        private bool _isAnyOverdue;
        private bool _isAnyPaid;
        private bool _isAnyNotEnough;
        private ICommand _itemTappedCommand;

        public ObservableRangeCollection<CalendarItemViewModel> Days
        {
            get => _days;
            set => SetProperty(ref _days, value);
        }

        /// <summary>
        /// IsSelected moves from the old day to the new one before the value is stored, so only one
        /// day shows as selected. This also runs when the same day is set again.
        /// </summary>
        public CalendarItemViewModel SelectedDay
        {
            get => _selectedDay;
            set
            {
                if (_selectedDay != null)
                {
                    _selectedDay.IsSelected = false;
                }
                if (value != null)
                {
                    value.IsSelected = true;
                }
                SetProperty(ref _selectedDay, value);
            }
        }

        public bool IsAnySyncPending
        {
            get => _isAnySyncPending;
            set => SetProperty(ref _isAnySyncPending, value);
        }

        public bool IsAnyOverdue
        {
            get => _isAnyOverdue;
            set => SetProperty(ref _isAnyOverdue, value);
        }

        public bool IsAnyPaid
        {
            get => _isAnyPaid;
            set => SetProperty(ref _isAnyPaid, value);
        }

        public bool IsAnyNotEnough
        {
            get => _isAnyNotEnough;
            set => SetProperty(ref _isAnyNotEnough, value);
        }

        public ICommand ItemTappedCommand => _itemTappedCommand ?? (_itemTappedCommand = new AsyncCommand<CalendarItemViewModel>(DoItemTapped));

        /// <summary>
        /// Builds the month of date for the selected account and selects the day of date.
        /// </summary>
        public async Task InitializeAsync(DateTime date, IEnumerable<CategoryItemViewModel> categories)
        {
            var account = GlobalData.AccountSelector.Account;
            var firstDay = new DateTime(date.Year, date.Month, 1);
            // The last day ends at 23:59:59 so that items later on that day fall inside the range.
            var lastDay = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month), 23, 59, 59);

            var recurrings = (await RecurringsHelper.GetMonthRecurringViewModels(account.Id, date, false, categories)).ToList();

            var evolution = await GlobalData.DatabaseService.GetBalanceEvolution(firstDay, lastDay, account.Id, recurrings);
            foreach (var recurring in recurrings)
            {
                // A day missing from the evolution map gives a balance of 0, which counts as
                // enough.
                evolution.TryGetValue(recurring.Date.Date, out double balance);
                recurring.DayBalance = balance;
                // A reminder is enough when it is paid, is income, has a non-negative balance, or
                // belongs to a credit card whose limit exceeds the shortfall. For example, a
                // balance of -300 with a limit of 500 passes because 500 > 300.
                recurring.IsEnoughBalance = recurring.IsPaid || recurring.TransactionType == TransactionType.Income || balance >= 0 ||
                                            account.AccountType == AccountType.CreditCard && account.CreditLimit > -1 * balance;
            }

            // Counts the previous month's days needed so the first week starts on the culture's
            // first weekday. For a month starting on Wednesday with Monday first, this gives (3 -
            // 1 + 7) % 7 = 2.
            int leadingDays = ((int)firstDay.DayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7;
            // Rounds the used cells up to whole weeks. For example, 2 leading days plus 31 days
            // gives (33 + 6) / 7 = 5 weeks, or 35 cells.
            int weeks = (leadingDays + DateTime.DaysInMonth(date.Year, date.Month) + 6) / 7;
            var days = new List<CalendarItemViewModel>();
            for (var day = firstDay.AddDays(-leadingDays); days.Count < weeks * 7; day = day.AddDays(1))
            {
                days.Add(new CalendarItemViewModel
                {
                    ItemDate = day,
                    DayNumber = day.Day,
                    IsVisible = day.Month == date.Month,
                    Reminders = new ObservableRangeCollection<RecurringItemViewModel>(recurrings.Where(r => r.Date.Date == day).OrderBy(r => r.CategoryName))
                });
            }

            // The field is cleared without the setter, so the old day is left untouched; the new
            // list replaces all old days.
            _selectedDay = null;
            Days = new ObservableRangeCollection<CalendarItemViewModel>(days);

            IsAnySyncPending = recurrings.Any(r => !r.IsSynced);
            IsAnyOverdue = recurrings.Any(r => r.IsOverdue);
            IsAnyPaid = recurrings.Any(r => r.IsPaid);
            IsAnyNotEnough = recurrings.Any(r => !r.IsEnoughBalance);

            // The date lies in this month, so its day is always a visible cell and becomes
            // selected.
            SetSelectedDay(date);
        }

        public void SetSelectedDay(DateTime date)
        {
            // If no visible day has this date, the current selection stays.
            var day = Days.FirstOrDefault(d => d.IsVisible && d.ItemDate == date.Date);
            if (day != null)
            {
                SelectedDay = day;
            }
        }

        private Task DoItemTapped(CalendarItemViewModel day)
        {
            if (day != null && day.IsVisible)
            {
                SelectedDay = day;
            }
            return Task.CompletedTask;
        }
    }
}
