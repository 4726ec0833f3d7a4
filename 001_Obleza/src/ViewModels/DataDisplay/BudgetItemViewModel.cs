/*
 * Holds the bindable display state for one budget, plus a projection of how much of it remains for
 * a chosen month. The properties store into private fields through SetProperty and notify on
 * change. The Current values, PeriodDays and Progress describe the active budget period and are
 * assigned from outside, not derived here. GetMonthRemainingBudget reads CurrentAvailable,
 * CurrentEndDate, Amount, PeriodDays and Frequency together with today's date, so its result can
 * change from day to day even when no property does.
 */
using Obleza.Contracts.Enums;
using System;
using Obleza.Contracts.Interfaces;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.ObjectModel;

namespace Obleza.ViewModels.DataDisplay
{
    public class BudgetItemViewModel : ObservableObject, IItemDisplayBase
    {
        private bool _isSynced;

        private bool _isDeleted;

        private int _categoryId;

        private BillFrequency _frequency;

        private bool _isActive;

        private double _amount;

        /// <summary>
        /// FrequencyDays is nullable, unlike PeriodDays, and nothing in this class reads it.
        /// </summary>
        private int? _frequencyDays;

        private DateTime _startDate;

        private ImageSource _categoryImage;

        private string _categoryName;

        private string _parentCategoryName;

        private double _progress;

        private int _periodDays;

        private DateTime _currentStartDate;

        private DateTime _currentEndDate;

        private double _currentAvailable;

        private double _currentExpense;

        private string _currentPeriod;

        public int Id { get; set; }

        public ItemType ItemType => ItemType.Budget;

        public bool IsSynced
        {
            get => _isSynced;
            set => SetProperty(ref _isSynced, value);
        }

        public int CategoryId
        {
            get => _categoryId;
            set => SetProperty(ref _categoryId, value);
        }

        public bool IsDeleted
        {
            get => _isDeleted;
            set => SetProperty(ref _isDeleted, value);
        }

        public bool IsActive
        {
            get => _isActive;
            set => SetProperty(ref _isActive, value);
        }

        public DateTime StartDate
        {
            get => _startDate;
            set => SetProperty(ref _startDate, value);
        }

        public BillFrequency Frequency
        {
            get => _frequency;
            set => SetProperty(ref _frequency, value);
        }

        public double Amount
        {
            get => _amount;
            set => SetProperty(ref _amount, value);
        }

        public int? FrequencyDays
        {
            get => _frequencyDays;
            set => SetProperty(ref _frequencyDays, value);
        }

        public string ParentCategoryName
        {
            get => _parentCategoryName;
            set => SetProperty(ref _parentCategoryName, value);
        }

        public string CategoryName
        {
            get => _categoryName;
            set => SetProperty(ref _categoryName, value);
        }

        public ImageSource CategoryImage
        {
            get => _categoryImage;
            set => SetProperty(ref _categoryImage, value);
        }

        public double Progress
        {
            get => _progress;
            set => SetProperty(ref _progress, value);
        }

        public int PeriodDays
        {
            get => _periodDays;
            set => SetProperty(ref _periodDays, value);
        }

        public DateTime CurrentStartDate
        {
            get => _currentStartDate;
            set => SetProperty(ref _currentStartDate, value);
        }

        public DateTime CurrentEndDate
        {
            get => _currentEndDate;
            set => SetProperty(ref _currentEndDate, value);
        }

        public double CurrentAvailable
        {
            get => _currentAvailable;
            set => SetProperty(ref _currentAvailable, value);
        }

        public double CurrentExpense
        {
            get => _currentExpense;
            set => SetProperty(ref _currentExpense, value);
        }

        public string CurrentPeriod
        {
            get => _currentPeriod;
            set => SetProperty(ref _currentPeriod, value);
        }

        /// <summary>
        /// Projects the budget left from today to the end of the month. Both day counts include
        /// today: on the 10th of a 31-day month, remainingDaysMonth is 31 - 10 + 1 = 22, and with
        /// CurrentEndDate nine days away remainingDaysBudget is 10. Only the year and month of date
        /// are used, never its day.
        /// </summary>
        public double GetMonthRemainingBudget(DateTime date)
        {
            double remainingBudget = 0;
            int remainingDaysMonth = DateTime.DaysInMonth(date.Year, date.Month) - DateTime.Today.Day + 1;
            // Convert.ToInt32 rounds TotalDays to the nearest whole number, so a CurrentEndDate
            // that carries a time of day can shift the count. An end date already past gives zero
            // or less, and the method then returns 0.
            int remainingDaysBudget = Convert.ToInt32((CurrentEndDate - DateTime.Today).TotalDays) + 1;
            DateTime thisDateMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            DateTime selectDateMonth = new DateTime(date.Year, date.Month, 1);
            // A past month has nothing left to spend, so it yields 0. A future month is treated as
            // a full 30-day span on both counts, which makes every prorated branch return
            // CurrentAvailable unchanged.
            if (selectDateMonth < thisDateMonth)
            {
                remainingDaysBudget = 0;
            }
            else if (selectDateMonth > thisDateMonth)
            {
                remainingDaysBudget = 30;
                remainingDaysMonth = 30;
            }
            if (remainingDaysBudget > 0)
            {
                // Frequencies other than weekly, fortnightly and custom spread the daily rate of
                // what is left over the remaining month days. For example, CurrentAvailable 300
                // over 30 budget days with 22 month days gives 300 / 30 * 22 = 220.
                if (Frequency != BillFrequency.Weekly && Frequency != BillFrequency.Fortnightly && Frequency != BillFrequency.Custom)
                {

                    remainingBudget = CurrentAvailable / remainingDaysBudget * remainingDaysMonth;
                }
                else
                {
                    // For the short cycles, when the period ends before the month does, the
                    // leftover days are filled at the full-period daily rate. For example,
                    // CurrentAvailable 40, Amount 70, PeriodDays 7, 3 budget days and 22 month
                    // days give 40 + 70 / 7 * 19 = 230.
                    if (remainingDaysBudget < remainingDaysMonth)
                    {
                        var adjustDays = remainingDaysMonth - remainingDaysBudget;
                        remainingBudget = CurrentAvailable + ((Amount / PeriodDays) * adjustDays);
                    }
                    else
                    {
                        remainingBudget = CurrentAvailable / remainingDaysBudget * remainingDaysMonth;
                    }
                }
            }

            return remainingBudget;
        }
    }

}
