/*
 * Edits one budget: its category, amount, start date, and frequency with its day count. Initialize
 * loads the stored budget by Id, or a new monthly budget starting today, once per page life. It
 * then applies any category handed back in SelectedCategoryId. Setters validate the text fields
 * through their validator attributes and raise the matching errors text. DoSave parses the texts
 * and adds or updates a BudgetItem, carrying over the deletion and previous-category values it
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces.Helpers;
using Obleza.Helpers;
using Obleza.Helpers.ModelHelpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.Validation;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.ItemEdition
{
    /// <summary>
    /// Shell fills SelectedCategoryId from the query value of that name when the page is navigated
    /// to with it.
    /// </summary>
    [QueryProperty(nameof(SelectedCategoryId), nameof(SelectedCategoryId))]
    public class BudgetEditionViewModel : ItemEditionViewModel, IFrequencyItem
    {
        private ICommand _selectCategoryCommand;
        private ICommand _addCategoryCommand;
        /// <summary>
        /// Deletion values loaded with the budget; the form doesn't show them, and DoSave writes
        /// them back unchanged.
        /// </summary>
        private bool _isDeleted;
        private int _deletedId;
        private DateTime _startDate;
        private BillFrequency _frequency;
        private string _frequencyDaysString;
        private string _amountString;
        private CategoryItemViewModel _category;
        /// <summary>
        /// The loaded previous category id, also written back unchanged on save.
        /// </summary>
        private int _prevCategoryId;

        public string SelectedCategoryId { get; set; }

        public override string PageTitle => AppResources.BudgetString;

        protected override string PageName => "BudgetEdit";

        public override bool ConsiderNavBar => true;

        public IEnumerable<BillFrequency> FrequencyTypes
        {
            get { return GlobalData.FrequencyTypes; }
        }

        public DateTime StartDate
        {
            get { return _startDate; }
            set { SetProperty(ref _startDate, value); }
        }

        public BillFrequency Frequency
        {
            get { return _frequency; }
            // The days text is revalidated whenever Frequency changes, so its errors follow the
            // selected frequency.
            set { SetProperty(ref _frequency, value); ValidateProperty(FrequencyDaysString, nameof(FrequencyDaysString)); OnPropertyChanged(nameof(FrequencyDaysErrors)); }
        }

        [FrequencyDaysValidator(ErrorMessageResourceName = nameof(AppResources.InvalidNumberString), ErrorMessageResourceType = typeof(AppResources))]
        public string FrequencyDaysString
        {
            get { return _frequencyDaysString; }
            // The bound errors text is FrequencyDaysErrors, so its change is raised by name after
            // validating.
            set { SetProperty(ref _frequencyDaysString, value); ValidateProperty(value, nameof(FrequencyDaysString)); OnPropertyChanged(nameof(FrequencyDaysErrors)); }
        }

        public string FrequencyDaysErrors
        {
            get { return GetErrorsString(nameof(FrequencyDaysString)); }
        }

        [AmountValidator(ErrorMessageResourceName = nameof(AppResources.InvalidAmountString), ErrorMessageResourceType = typeof(AppResources))]
        public string AmountString
        {
            get { return _amountString; }
            set { SetProperty(ref _amountString, value); ValidateProperty(value, nameof(AmountString)); OnPropertyChanged(nameof(AmountErrors)); }
        }

        public string AmountErrors
        {
            get { return GetErrorsString(nameof(AmountString)); }
        }

        [SelectedIdValidator(nameof(Category), ErrorMessageResourceName = nameof(AppResources.MustSelectCategoryString), ErrorMessageResourceType = typeof(AppResources))]
        public CategoryItemViewModel Category
        {
            get { return _category; }
            set { SetProperty(ref _category, value); ValidateProperty(value, nameof(Category)); }
        }

        public string CategoryErrors
        {
            get { return GetErrorsString(nameof(Category)); }
        }

        public ICommand SelectCategoryCommand => _selectCategoryCommand ??= new AsyncCommand(DoSelectCategory);

        public ICommand AddCategoryCommand => _addCategoryCommand ??= new AsyncCommand(DoAddCategory);

        private async Task DoSelectCategory()
        {
            // Passes the expense transaction type, as an int, and IsBudget=true to the selection
            // page as query values.
            await Shell.Current.GoToAsync($"CategorySelectionPage?SelectedTransactionType={(int)TransactionType.Expense}&IsBudget=true");
        }

        private async Task DoAddCategory()
        {
            // The creation page gets the same type, with the budget flag under the IsBudgetString
            // key.
            await Shell.Current.GoToAsync($"CategoryEditionPage?SelectedTransactionType={(int)TransactionType.Expense}&IsBudgetString=true");
        }

        private void SetLocalVariables(BudgetItem item, CategoryItemViewModel category)
        {
            this.Id = item.Id;
            this._isDeleted = item.IsDeleted;
            this._deletedId = item.DeletedId;
            this.StartDate = item.StartDate;
            // Frequency is set before the days text, so the days text is validated against the new
            // frequency when it is assigned.
            this.Frequency = item.Frequency;
            this.Category = category;

            // A saved budget shows its stored amount and days; a new one starts with empty texts
            // rather than "0".
            if (this.Id > 0)
            {
                this.AmountString = item.Amount.ToString();
                this.FrequencyDaysString = item.FrequencyDays.ToString();
            }
            else
            {
                this.AmountString = string.Empty;
                this.FrequencyDaysString = string.Empty;
            }

            this._prevCategoryId = item.PrevCategoryId;
        }

        private async Task<CategoryItemViewModel> GetCategory(int categoryId)
        {
            // categoryId must name a stored category, because the next line reads ParentCategoryId
            // from the result.
            var category = await GlobalData.DatabaseService.GetItemAsync(categoryId, ItemType.Category) as CategoryItem;

            CategoryItem parentCategory = null;
            if (category.ParentCategoryId.HasValue)
            {
                parentCategory = await GlobalData.DatabaseService.GetItemAsync(category.ParentCategoryId.Value, ItemType.Category) as CategoryItem;
            }

            // A subcategory's view model is built with its parent row; a top-level category's is
            // built with null.
            return CategoriesHelper.GetCategoryViewModel(category, parentCategory);
        }

        protected override async Task<int> DoSave()
        {
            // The validators guard these texts; text that doesn't parse leaves 0.
            double.TryParse(AmountString, out double amount);
            int.TryParse(FrequencyDaysString, out int days);

            // Category must be set, because its Id is read here. The loaded deletion and
            // previous-category values are written back as they were.
            var budget = new BudgetItem() { Id = this.Id, IsSynced = false, IsDeleted = _isDeleted, DeletedId = _deletedId, CategoryId = Category.Id, Amount = amount, StartDate = StartDate, Frequency = Frequency, FrequencyDays = days, PrevCategoryId = _prevCategoryId };

            // Id 0 means the budget isn't stored yet, so it is added; any other Id is updated.
            if (budget.Id == 0)
            {
                return await GlobalData.DatabaseService.AddItemAsync(budget);
            }

            return await GlobalData.DatabaseService.UpdateItemAsync(budget);
        }

        public override void ClearData()
        {
            base.ClearData();

            // Clearing keeps the current frequency but resets the start date to today and the
            // category to none.
            SetLocalVariables(new BudgetItem() { StartDate = DateTime.Today, Frequency = _frequency }, null);
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Runs again when the page reappears after a category page, so the form is loaded once.
            if (!IsDataLoaded)
            {
                // A positive Id loads that stored budget; otherwise the form shows a new monthly
                // budget starting today.
                if (Id > 0)
                {
                    var item = await GlobalData.DatabaseService.GetItemAsync(Id, ItemType.Budget) as BudgetItem;
                    SetLocalVariables(item, await GetCategory(item.CategoryId));
                }
                else
                {
                    SetLocalVariables(new BudgetItem() { StartDate = DateTime.Today, Frequency = BillFrequency.Monthly }, null);
                }

                IsDataLoaded = true;
            }

            // On every Initialize where the query value parses, it replaces the loaded category.
            if (int.TryParse(SelectedCategoryId, out int categoryId))
            {
                Category = await GetCategory(categoryId);
            }
        }
    }
}
