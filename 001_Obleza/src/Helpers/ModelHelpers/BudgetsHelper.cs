/*
 * Builds display view models for budgets by matching each budget to its category, and to that
 * category's parent if it has one. Both public methods start one PopulateBudgetsList task per
 * budget and collect the results in a shared ConcurrentBag, so the output order does not follow
 * the input order. Only GetBudgetsToDateViewModels passes a date. With a date,
 * PopulateExpensesData works out the budget's current period and fills its spending figures from
 * GlobalData.DatabaseService. A budget whose category is not in the list yields no view model.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Obleza.Contracts.Enums;
using Obleza.Converters;
using Obleza.Models;
using Obleza.ViewModels.DataDisplay;
using Xamarin.Forms;

namespace Obleza.Helpers.ModelHelpers
{
    public static class BudgetsHelper
    {
        /// <summary>
        /// Passes no date, so the returned view models carry no period, expense or progress values.
        /// </summary>
        public static async Task<IEnumerable<BudgetItemViewModel>> GetBudgetViewModels(IEnumerable<BudgetItem> budgets,
            IEnumerable<CategoryItem> categories)
        {
            var budgetsList = new ConcurrentBag<BudgetItemViewModel>();

            await Task.WhenAll(budgets.Select(
                budget => PopulateBudgetsList(budgetsList, budget, categories, null)));

            return budgetsList;
        }

        /// <summary>
        /// Adds at most one view model to the shared bag. The bag is the only state the concurrent
        /// calls share, and ConcurrentBag supports Add calls from several tasks at once.
        /// </summary>
        private static async Task PopulateBudgetsList(ConcurrentBag<BudgetItemViewModel> budgetsList,
            BudgetItem budget, IEnumerable<CategoryItem> categories, DateTime? selectedDate)
        {
            var imageConverter = new CategoryImageIndexToImageSourceConverter();

            var category = categories.FirstOrDefault(c => c.Id == budget.CategoryId);
            CategoryItem parentCategory = null;

            // A budget with no matching category returns here before anything is added, so it is
            // left out of the result.
            if (category == null || budget == null)
            {
                return;
            }

            if (category != null)
            {
                if (category.ParentCategoryId.HasValue)
                {
                    // If the parent id is set but that category is not in the list, parentCategory
                    // stays null and ParentCategoryName becomes empty. PopulateExpensesData then
                    // treats the budget's category as a top-level category.
                    parentCategory = categories.FirstOrDefault(c => c.Id == category.ParentCategoryId);
                }
            }

            var itemVM = new BudgetItemViewModel
            {
                Id = budget.Id,
                IsDeleted = budget.IsDeleted,
                IsSynced = budget.IsSynced,
                CategoryId = budget.CategoryId,
                Amount = budget.Amount,
                Frequency = budget.Frequency,
                FrequencyDays = budget.FrequencyDays,
                StartDate = budget.StartDate,
                CategoryImage =
                            (ImageSource)imageConverter.Convert(category.ImageIndex, typeof(int), null,
                                System.Globalization.CultureInfo.CurrentCulture),
                CategoryName = category.Name,
                ParentCategoryName = parentCategory != null ? parentCategory.Name : string.Empty
            };

            if (selectedDate != null)
            {
                await PopulateExpensesData(selectedDate.Value, itemVM);
            }

            budgetsList.Add(itemVM);
        }

        /// <summary>
        /// Fills the start date, end date, expense, available amount, progress and period label for
        /// the budget period that holds the reference date. It reads ParentCategoryName, so it must
        /// run after the view model is built.
        /// </summary>
        private static async Task PopulateExpensesData(DateTime date, BudgetItemViewModel budget)
        {
            // In the current month the reference is today; in any other month it is that month's
            // last day. For example, any date in February of a non-leap year gives 28 February.
            DateTime referenceDate = DateTime.Today;
            if (date.Month != referenceDate.Month || date.Year != referenceDate.Year)
            {
                referenceDate = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
            }

            DateTime startDate, endDate;

            if (budget.Frequency == BillFrequency.Weekly || budget.Frequency == BillFrequency.Fortnightly ||
                budget.Frequency == BillFrequency.Custom)
            {
                int frequencyDays;
                if (budget.Frequency == BillFrequency.Custom)
                {
                    frequencyDays = budget.FrequencyDays.Value;
                }
                else
                {
                    frequencyDays = budget.Frequency == BillFrequency.Weekly ? 7 : 14;
                }

                var lastDate = budget.StartDate;
                var tempDate = budget.StartDate;

                // Steps from StartDate one period at a time. The period starts at the last step
                // not after the reference and ends the day before the next step. Example: start on
                // the 1st, weekly, reference on the 10th gives the 8th to the 14th. If StartDate
                // is after the reference, the loop does not run, and the end falls on the day
                // before StartDate.
                while (tempDate <= referenceDate)
                {
                    lastDate = tempDate;
                    tempDate = tempDate.AddDays(frequencyDays);
                }

                startDate = lastDate;
                endDate = tempDate.AddDays(-1);

                // PeriodDays is set only for day-based frequencies.
                budget.PeriodDays = frequencyDays;
            }
            else
            {
                int monthDuration = 0;

                if (budget.Frequency == BillFrequency.Monthly)
                {
                    monthDuration = 1;
                }
                else if (budget.Frequency == BillFrequency.Bimonthly)
                {
                    monthDuration = 2;
                }
                else if (budget.Frequency == BillFrequency.Quarterly)
                {
                    monthDuration = 3;
                }
                else if (budget.Frequency == BillFrequency.Semiannual)
                {
                    monthDuration = 6;
                }
                else if (budget.Frequency == BillFrequency.Annual)
                {
                    monthDuration = 12;
                }

                var lastDate = budget.StartDate;
                var tempDate = budget.StartDate;

                // As in the day-based loop, a reference date equal to a period start begins a new
                // period. Example: start 15 Jan, monthly, reference 15 Mar gives 15 Mar to 14 Apr.
                while (tempDate <= referenceDate)
                {
                    lastDate = tempDate;
                    // Each step adds months to the previous step, so a day shortened by AddMonths
                    // stays shortened. For example, 31 Jan monthly goes to 28 Feb, then 28 Mar.
                    tempDate = tempDate.AddMonths(monthDuration);
                }

                startDate = lastDate;
                endDate = tempDate.AddDays(-1);
            }

            budget.CurrentStartDate = startDate;
            budget.CurrentEndDate = endDate;

            // An empty parent name marks a top-level category. This flag goes to the expense query
            // together with the category id and the period.
            var isParentCategory = string.IsNullOrEmpty(budget.ParentCategoryName);

            budget.CurrentExpense = await GlobalData.DatabaseService.GetDateRangeBudgetExpense(budget.CategoryId, 
                startDate, endDate, isParentCategory) ;
            budget.CurrentAvailable = budget.Amount - budget.CurrentExpense;
            // Progress is the expense as a percentage of Amount, so 50 spent of 200 gives 25. An
            // Amount of zero or less gives 0 rather than dividing.
            budget.Progress = budget.Amount > 0 ? (budget.CurrentExpense / budget.Amount) * 100 : 0;
            // Both dates use the current culture's short date pattern.
            budget.CurrentPeriod = budget.CurrentStartDate.ToShortDateString() + " - " + budget.CurrentEndDate.ToShortDateString();
        }

        /// <summary>
        /// Works like GetBudgetViewModels, but each task also awaits its own expense query, so no
        /// budget's query waits for another's to finish.
        /// </summary>
        public static async Task<IEnumerable<BudgetItemViewModel>> GetBudgetsToDateViewModels(
           IEnumerable<BudgetItem> budgets, IEnumerable<CategoryItem> categories, DateTime selectedDate)
        {
            var budgetsList = new ConcurrentBag<BudgetItemViewModel>();

            await Task.WhenAll(budgets.Select(
                budget => PopulateBudgetsList(budgetsList, budget, categories, selectedDate)));

            return budgetsList;
        }
    }
}
