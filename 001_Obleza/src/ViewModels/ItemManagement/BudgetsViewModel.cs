/*
 * Builds the budgets page model. Unless the budgets pack is purchased, it fills SampleBudgets with
 * three fixed example budgets and sets PackPrice to the pack's price. When an account is selected
 * in GlobalData.AccountSelector, it loads that account's categories and budgets, turns them into
 * budget view models and replaces Items with them. The legend is shown only while some budget is
 * unsynced; with no account selected the legend is hidden and Items is left unchanged.
 */
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Obleza.Converters;
using Obleza.Helpers;
using Obleza.Helpers.ModelHelpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obleza.ViewModels.ItemManagement
{
    public class BudgetsViewModel : ItemsViewModelBase
    {
        private bool _isAnySyncPending;
        private bool _isLegendVisible;
        private ObservableRangeCollection<BudgetItemViewModel> _sampleBudgets;

        protected override string PageName => "Budgets";
        public override bool ConsiderNavBar => true;

        public BudgetsViewModel() : base()
        {
            _itemType = ItemType.Budget;
        }

        public ObservableRangeCollection<BudgetItemViewModel> SampleBudgets
        {
            get => _sampleBudgets;
            set => SetProperty(ref _sampleBudgets, value);
        }

        public bool IsAnySyncPending
        {
            get => _isAnySyncPending;
            set => SetProperty(ref _isAnySyncPending, value);
        }

        public bool IsLegendVisible
        {
            get => _isLegendVisible;
            set => SetProperty(ref _isLegendVisible, value);
        }

        protected override async Task LoadData()
        {
            await base.LoadData();

            // Samples and price are only assigned here, never cleared, so once the pack is bought
            // any earlier samples remain in SampleBudgets.
            if (!IsBudgetsPackPurchased)
            {
                SampleBudgets = GetSampleBudgets();
                PackPrice = GlobalData.GetItemPrice(InAppPurchaseItem.Budgets);
            }

            if (GlobalData.AccountSelector.Account != null)
            {
                // Both queries use the selected account's Id, and the categories are passed to the
                // helper together with the budgets.
                var categories = await GlobalData.DatabaseService.GetCategories(false, GlobalData.AccountSelector.Account.Id);
                var budgets = await GlobalData.DatabaseService.GetBudgets(GlobalData.AccountSelector.Account.Id);
                var budgetViewModels = await BudgetsHelper.GetBudgetViewModels(budgets, categories);
                Items = new ObservableRangeCollection<IItemDisplayBase>(budgetViewModels);
                // False for a null or empty result; the legend follows this flag.
                IsAnySyncPending = budgetViewModels != null && budgetViewModels.Any(t => !t.IsSynced);
                IsLegendVisible = IsAnySyncPending;
            }
            else
            {
                // IsAnySyncPending keeps its previous value on this path; only the legend is
                // hidden.
                IsLegendVisible = false;
            }
        }

        /// <summary>
        /// Builds three display-only budgets that are not read from or written to the database.
        /// Each one derives its available amount as Amount - CurrentExpense, its progress as a
        /// percentage of Amount, and its period as two short dates joined by " - ".
        /// </summary>
        private ObservableRangeCollection<BudgetItemViewModel> GetSampleBudgets()
        {
            ObservableRangeCollection<BudgetItemViewModel> items = new ObservableRangeCollection<BudgetItemViewModel>();

            // First day of the current month; any day in March gives March 1.
            var startDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

            var converter = new CategoryImageIndexToImageSourceConverter();
            // For this monthly sample, AddMonths(1).AddDays(-1) ends the period on the month's
            // last day, so March 1 gives March 31.
            var groceriesBudget = new BudgetItemViewModel()
            {
                Amount = 500,
                CategoryName = AppResources.GroceriesString,
                CategoryImage = (ImageSource)converter.Convert(7, typeof(int), null, System.Globalization.CultureInfo.CurrentCulture),
                Frequency = BillFrequency.Monthly,
                StartDate = startDate,
                CurrentStartDate = startDate,
                CurrentEndDate = startDate.AddMonths(1).AddDays(-1),
                CurrentExpense = 125.70,
                IsSynced = true
            };
            // 500 - 125.70 leaves 374.30 available, and progress is 125.70 / 500 * 100 = 25.14.
            groceriesBudget.CurrentAvailable = groceriesBudget.Amount - groceriesBudget.CurrentExpense;
            // The Amount > 0 check keeps Progress at 0 instead of dividing by zero.
            groceriesBudget.Progress = groceriesBudget.Amount > 0 ? (groceriesBudget.CurrentExpense / groceriesBudget.Amount * 100) : 0;
            // ToShortDateString uses the current culture, so the period text follows the device's
            // date format.
            groceriesBudget.CurrentPeriod = groceriesBudget.CurrentStartDate.ToShortDateString() + " - " + groceriesBudget.CurrentEndDate.ToShortDateString();
            items.Add(groceriesBudget);

            // For this weekly sample, the period ends six days after the start, a seven-day span
            // counting both ends.
            var houseCleaningBudget = new BudgetItemViewModel()
            {
                Amount = 40,
                CategoryName = AppResources.HouseCleaningString,
                CategoryImage = (ImageSource)converter.Convert(17, typeof(int), null, System.Globalization.CultureInfo.CurrentCulture),
                Frequency = BillFrequency.Weekly,
                StartDate = startDate,
                CurrentStartDate = startDate,
                CurrentEndDate = startDate.AddDays(6),
                CurrentExpense = 47,
                IsSynced = true
            };
            // Spending 47 against 40 leaves -7 available and gives a progress of 117.5, so the
            // sample shows an overspent budget.
            houseCleaningBudget.CurrentAvailable = houseCleaningBudget.Amount - houseCleaningBudget.CurrentExpense;
            houseCleaningBudget.Progress = houseCleaningBudget.Amount > 0 ? (houseCleaningBudget.CurrentExpense / houseCleaningBudget.Amount * 100) : 0;
            houseCleaningBudget.CurrentPeriod = houseCleaningBudget.CurrentStartDate.ToShortDateString() + " - " + houseCleaningBudget.CurrentEndDate.ToShortDateString();
            items.Add(houseCleaningBudget);

            // January 1 of the current year, so the annual period runs through December 31.
            var yearStartDate = new DateTime(DateTime.Today.Year, 1, 1);
            var vacationsBudget = new BudgetItemViewModel()
            {
                Amount = 2000,
                CategoryName = AppResources.VacationsString,
                CategoryImage = (ImageSource)converter.Convert(32, typeof(int), null, System.Globalization.CultureInfo.CurrentCulture),
                Frequency = BillFrequency.Annual,
                StartDate = yearStartDate,
                CurrentStartDate = yearStartDate,
                CurrentEndDate = yearStartDate.AddYears(1).AddDays(-1),
                CurrentExpense = 1150,
                IsSynced = true
            };
            // 2000 - 1150 leaves 850 available, and progress is 1150 / 2000 * 100 = 57.5.
            vacationsBudget.CurrentAvailable = vacationsBudget.Amount - vacationsBudget.CurrentExpense;
            vacationsBudget.Progress = vacationsBudget.Amount > 0 ? (vacationsBudget.CurrentExpense / vacationsBudget.Amount * 100) : 0;
            vacationsBudget.CurrentPeriod = vacationsBudget.CurrentStartDate.ToShortDateString() + " - " + vacationsBudget.CurrentEndDate.ToShortDateString();
            items.Add(vacationsBudget);

            return items;
        }
    }
}
