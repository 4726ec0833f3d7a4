/*
 * Shows unpaid recurring occurrences for the selected account whose dates fall in roughly the last
 * six months and before today. It groups them by date for display, and sets summary flags and a
 * total for the page. LoadData collects each month's recurrings through RecurringsHelper and
 * filters them into _monthRecurrings. GetDateItems turns that list into date groups. The pay
 * command opens the transaction editor for an occurrence. The exclude command stores a one-day
 * exclusion and then reruns LoadData, so the excluded occurrence drops out of the list.
 */
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Obleza.Helpers;
using Obleza.Helpers.ModelHelpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.Tools
{
    public class OverdueViewModel : ItemsViewModelBase
    {
        #region Variables

        private ObservableRangeCollection<Grouping<DateTime, IDateItem>> _dateItems;
        /// <summary>
        /// Flat list of overdue occurrences from the last load; it is rebuilt from empty on every
        /// LoadData call.
        /// </summary>
        private ObservableRangeCollection<RecurringItemViewModel> _monthRecurrings;
        private double _remindersTotal;
        private bool _isAnyIncome;
        private bool _isAnyExpense;
        private bool _isAnyLoan;
        private bool _isLegendVisible;
        private ICommand _payCommand;
        private ICommand _excludeCommand;

        #endregion Variables

        protected override string PageName => "Overdue";

        public override bool ConsiderNavBar => true;

        public OverdueViewModel()
        {
            // Marks the items handled by the shared base logic as recurrings.
            _itemType = ItemType.Recurring;
        }

        #region Properties

        public ObservableRangeCollection<Grouping<DateTime, IDateItem>> DateItems
        {
            get => _dateItems;
            set => SetProperty(ref _dateItems, value);
        }

        public double RemindersTotal
        {
            get => _remindersTotal;
            set => SetProperty(ref _remindersTotal, value);
        }

        public bool IsLegendVisible
        {
            get => _isLegendVisible;
            set => SetProperty(ref _isLegendVisible, value);
        }

        public bool IsAnyIncome
        {
            get => _isAnyIncome;
            set => SetProperty(ref _isAnyIncome, value);
        }

        public bool IsAnyExpense
        {
            get => _isAnyExpense;
            set => SetProperty(ref _isAnyExpense, value);
        }

        public bool IsAnyLoan
        {
            get => _isAnyLoan;
            set => SetProperty(ref _isAnyLoan, value);
        }

        #endregion Properties

        #region Commands

        /// <summary>
        /// Each command is created on first access and then reused; both take the tapped occurrence
        /// as their parameter.
        /// </summary>
        public ICommand PayCommand => _payCommand ?? (_payCommand = new AsyncCommand<RecurringItemViewModel>(DoPay));
        public ICommand ExcludeCommand => _excludeCommand ?? (_excludeCommand = new AsyncCommand<RecurringItemViewModel>(DoExclude));

        #endregion Commands

        #region Methods

        protected override async Task LoadData()
        {
            await base.LoadData();

            // Without a selected account there is nothing to query, so the previous collections
            // and flags stay as they were.
            if (GlobalData.AccountSelector == null || GlobalData.AccountSelector.Account == null)
            {
                return;
            }

            int accountId = GlobalData.AccountSelector.Account.Id;

            IEnumerable<CategoryItem> categories = await GlobalData.DatabaseService.GetCategories(true, accountId);
            IEnumerable<CategoryItemViewModel> categoryViewModels = CategoriesHelper.GetCategoryViewModels(categories);

            // Walks month by month from six months back up to the current month. Because AddMonths
            // clamps the day, the seventh pass is still on or before today, so seven months are
            // queried.
            DateTime currentDate = DateTime.Today.AddMonths(-6);
            _monthRecurrings = new ObservableRangeCollection<RecurringItemViewModel>();

            while (currentDate <= DateTime.Today)
            {
                IEnumerable<RecurringItemViewModel> monthRecurrings = await RecurringsHelper.GetMonthRecurringViewModels(accountId, currentDate, false, categoryViewModels);

                // Keeps only unpaid occurrences dated on or after the recurring's start and
                // strictly before today. An occurrence due today is therefore not yet counted as
                // overdue.
                _monthRecurrings.AddRange(monthRecurrings.Where(r => !r.IsPaid && r.Date >= r.InitialDate && r.Date < DateTime.Today), NotifyCollectionChangedAction.Add);
                currentDate = currentDate.AddMonths(1);
            }

            DateItems = await GetDateItems(_monthRecurrings);

            // Sums the estimated, not the actual, amounts of all overdue occurrences.
            RemindersTotal = _monthRecurrings?.Sum(t => t.EstimatedAmount) ?? 0;

            IsAnyIncome = _monthRecurrings != null && _monthRecurrings.Any(r => r.TransactionType == TransactionType.Income);
            IsAnyExpense = _monthRecurrings != null && _monthRecurrings.Any(r => r.TransactionType == TransactionType.Expense);
            IsAnyLoan = _monthRecurrings != null && _monthRecurrings.Any(r => r.TransactionType == TransactionType.Loan);

            // The legend is shown only when at least one transaction type is present among the
            // overdue items.
            IsLegendVisible = IsAnyIncome || IsAnyExpense || IsAnyLoan;

            IsItemsEmpty = _monthRecurrings == null || _monthRecurrings.Count == 0;
        }

        private async Task DoPay(RecurringItemViewModel recurring)
        {
            // Passes the recurring id, the occurrence date and the estimated amount as query
            // parameters, so the editor can prefill a payment for this occurrence.
            string url = $"TransactionEditionPage?RecurringId={recurring.Id}&SelectedDate={recurring.Date}&Amount={recurring.EstimatedAmount}";
            await Shell.Current.GoToAsync(url);
        }

        private async Task DoExclude(RecurringItemViewModel recurring)
        {
            bool result = await Application.Current.MainPage.DisplayAlert(AppResources.ExcludeString, AppResources.ExcludeMessageString, AppResources.YesString, AppResources.NoString);

            if (result)
            {
                // Start and end are both the occurrence date, so only this single occurrence is
                // skipped and the recurring stays active. IsSynced false flags it as a local
                // change not yet synced.
                RecurringExclusionItem exclusion = new RecurringExclusionItem()
                {
                    ExcludedRangeStart = recurring.Date,
                    ExcludedRangeEnd = recurring.Date,
                    ExclusionType = ExclusionType.DateRangeNonRepetitive,
                    RecurringId = recurring.Id,
                    IsSynced = false,
                };

                await GlobalData.DatabaseService.AddItemAsync(exclusion);

                // Reloads everything so the excluded occurrence disappears and the totals and
                // flags are recalculated.
                await LoadData();
            }
        }

        private async Task<ObservableRangeCollection<Grouping<DateTime, IDateItem>>> GetDateItems(IEnumerable<RecurringItemViewModel> monthRecurrings)
        {
            ObservableRangeCollection<Grouping<DateTime, IDateItem>> items = new ObservableRangeCollection<Grouping<DateTime, IDateItem>>();

            ObservableRangeCollection<IDateItem> dateItems = new ObservableRangeCollection<IDateItem>();
            dateItems.AddRange(monthRecurrings.Where(r => !r.IsPaid), NotifyCollectionChangedAction.Add);

            // The grouping runs on a background task. The result is assigned to the captured items
            // variable, which is returned once the task finishes.
            await Task.Run(() =>
            {
                // Occurrences sharing the exact same Date value form one group. The groups are
                // then ordered from oldest to newest date.
                IEnumerable<Grouping<DateTime, IDateItem>> monthRecurringsGrouping = dateItems
                        .GroupBy(dateItem => dateItem.Date)
                        .Select(dateItemGroup => new Grouping<DateTime, IDateItem>(dateItemGroup.Key, dateItemGroup));

                items = new ObservableRangeCollection<Grouping<DateTime, IDateItem>>(monthRecurringsGrouping.OrderBy(s => s.Key));
            });

            return items;
        }

        #endregion Methods
    }
}
