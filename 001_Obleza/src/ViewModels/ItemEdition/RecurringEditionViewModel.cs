/*
 * Edits one reminder: its category, first date, frequency and day count, estimated amount, number
 * of payments or permanent flag, remarks and exclusions. Initialize fills the form once, either
 * from the stored item by Id or from a new monthly item dated today or by the Date query value. It
 * then applies a category handed back in SelectedCategoryId. Exclusion edits stay in the
 * Exclusions collection as flags, and DoSave writes them only after adding or updating the
 * reminder itself.
 */
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces.Helpers;
using Obleza.Helpers;
using Obleza.Helpers.ModelHelpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.Validation;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Obleza.Views.Popups;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.ItemEdition
{
    /// <summary>
    /// Shell fills Date and SelectedCategoryId, as strings, from query values of those names.
    /// </summary>
    [QueryProperty(nameof(Date), nameof(Date))]
    [QueryProperty(nameof(SelectedCategoryId), nameof(SelectedCategoryId))]
    public class RecurringEditionViewModel : ItemEditionViewModel, IFrequencyItem
    {
        /// <summary>
        /// The loaded or new item. Fields the form doesn't edit, such as account, active flag and
        /// previous values, are copied from it on save, and a non-null value marks the form as
        /// loaded.
        /// </summary>
        private RecurringItem _recurring;
        private CategoryItemViewModel _category;
        private DateTime _initialDate;
        private BillFrequency _frequency;
        private string _frequencyDaysString;
        private string _amountString;
        private bool _isPermanent;
        private string _numberOfRepetitionsString;
        private string _remarks;
        /// <summary>
        /// Starts as an empty collection, so it is never null.
        /// </summary>
        private ObservableRangeCollection<RecurringExclusionItemViewModel> _exclusions = new ObservableRangeCollection<RecurringExclusionItemViewModel>();
        private ICommand _selectCategoryCommand;
        private ICommand _addExclusionCommand;
        private ICommand _editExclusionCommand;
        private ICommand _deleteExclusionCommand;

        public string Date { get; set; }

        public string SelectedCategoryId { get; set; }

        public override string PageTitle => AppResources.ReminderString;

        protected override string PageName => "RecurringEdit";

        public override bool ConsiderNavBar => true;

        [SelectedIdValidator(nameof(Category), ErrorMessageResourceName = nameof(AppResources.MustSelectCategoryString), ErrorMessageResourceType = typeof(AppResources))]
        public CategoryItemViewModel Category
        {
            get { return _category; }
            // The bound errors text is CategoryErrors, so its change is raised by name after
            // validating.
            set { SetProperty(ref _category, value); ValidateProperty(value, nameof(Category)); OnPropertyChanged(nameof(CategoryErrors)); }
        }

        public string CategoryErrors
        {
            get { return GetErrorsString(nameof(Category)); }
        }

        public DateTime InitialDate
        {
            get { return _initialDate; }
            set { SetProperty(ref _initialDate, value); }
        }

        public IEnumerable<BillFrequency> FrequencyTypes
        {
            get { return GlobalData.FrequencyTypes; }
        }

        public BillFrequency Frequency
        {
            get { return _frequency; }
            // The days text is revalidated on each frequency change, so its errors follow the
            // frequency.
            set { SetProperty(ref _frequency, value); ValidateProperty(FrequencyDaysString, nameof(FrequencyDaysString)); OnPropertyChanged(nameof(FrequencyDaysErrors)); }
        }

        [FrequencyDaysValidator(ErrorMessageResourceName = nameof(AppResources.InvalidNumberString), ErrorMessageResourceType = typeof(AppResources))]
        public string FrequencyDaysString
        {
            get { return _frequencyDaysString; }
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

        public bool IsPermanent
        {
            get { return _isPermanent; }
            // Toggling IsPermanent revalidates the repetitions text, so its error can appear or
            // clear without the text being edited.
            set { SetProperty(ref _isPermanent, value); ValidateProperty(NumberOfRepetitionsString, nameof(NumberOfRepetitionsString)); OnPropertyChanged(nameof(NumberOfRepetitionsErrors)); }
        }

        [NumberOfRepetitionsValidator(ErrorMessageResourceName = nameof(AppResources.InvalidNumPaymentsString), ErrorMessageResourceType = typeof(AppResources))]
        public string NumberOfRepetitionsString
        {
            get { return _numberOfRepetitionsString; }
            set { SetProperty(ref _numberOfRepetitionsString, value); ValidateProperty(value, nameof(NumberOfRepetitionsString)); OnPropertyChanged(nameof(NumberOfRepetitionsErrors)); }
        }

        public string NumberOfRepetitionsErrors
        {
            get { return GetErrorsString(nameof(NumberOfRepetitionsString)); }
        }

        public string Remarks
        {
            get { return _remarks; }
            set { SetProperty(ref _remarks, value); }
        }

        public ObservableRangeCollection<RecurringExclusionItemViewModel> Exclusions
        {
            get { return _exclusions; }
            set { SetProperty(ref _exclusions, value); }
        }

        public ICommand SelectCategoryCommand => _selectCategoryCommand ?? (_selectCategoryCommand = new AsyncCommand(DoSelectCategory));
        public ICommand AddExclusionCommand => _addExclusionCommand ?? (_addExclusionCommand = new AsyncCommand(DoAddExclusion));
        public ICommand EditExclusionCommand => _editExclusionCommand ?? (_editExclusionCommand = new AsyncCommand<RecurringExclusionItemViewModel>(DoEditExclusion));
        public ICommand DeleteExclusionCommand => _deleteExclusionCommand ?? (_deleteExclusionCommand = new AsyncCommand<RecurringExclusionItemViewModel>(DoDeleteExclusion));

        private async Task SetLocalVariables(RecurringItem item)
        {
            _recurring = item;
            Id = item.Id;
            InitialDate = item.InitialDate;
            // Frequency is assigned before the days text, and IsPermanent before the repetitions
            // text, so each text is validated against the updated setting.
            Frequency = item.Frequency;
            // A day count of 0 shows as empty text. A saved reminder shows its amount; a new one
            // shows empty text.
            FrequencyDaysString = item.FrequencyDays > 0 ? item.FrequencyDays.ToString() : string.Empty;
            AmountString = item.Id > 0 ? item.EstimatedAmount.ToString() : string.Empty;
            // A payment count that is null or 0 means permanent. A count of 12 gives IsPermanent
            // false and the text "12"; null gives true and empty text.
            IsPermanent = item.NumberOfPayments == null || item.NumberOfPayments == 0;
            NumberOfRepetitionsString = IsPermanent ? string.Empty : item.NumberOfPayments.ToString();
            Remarks = item.Remarks;
            // A reminder with no CategoryId shows no category.
            Category = item.CategoryId == null ? null : await GetCategoryViewModel(item.CategoryId.Value);
            // Exclusions are read from the database only for a stored reminder; a new one starts
            // with none.
            Exclusions = new ObservableRangeCollection<RecurringExclusionItemViewModel>(item.Id > 0 ? RecurringsHelper.GetExclusionViewModels(await GlobalData.DatabaseService.GetExclusions(item.Id)) : Enumerable.Empty<RecurringExclusionItemViewModel>());
        }

        private async Task<CategoryItemViewModel> GetCategoryViewModel(int categoryId)
        {
            var category = await GlobalData.DatabaseService.GetItemAsync(categoryId, ItemType.Category) as CategoryItem;
            // A missing category returns null rather than a view model.
            if (category == null)
            {
                return null;
            }

            CategoryItem parent = null;
            // A subcategory is built together with its parent row.
            if (category.ParentCategoryId.HasValue)
            {
                parent = await GlobalData.DatabaseService.GetItemAsync(category.ParentCategoryId.Value, ItemType.Category) as CategoryItem;
            }
            return CategoriesHelper.GetCategoryViewModel(category, parent);
        }

        protected override async Task<int> DoSave()
        {
            // Text that doesn't parse leaves 0. The repetitions are ignored when the reminder is
            // permanent.
            int.TryParse(FrequencyDaysString, out int days);
            double.TryParse(AmountString, out double amount);
            int.TryParse(NumberOfRepetitionsString, out int repetitions);

            // Always saved as a Reminder. Category must be set, because its Id is read here, and
            // NumberOfPayments is null for a permanent reminder.
            var recurring = new RecurringItem() { RecurringType = RecurringType.Reminder, Id = this.Id, IsSynced = false, IsDeleted = _recurring.IsDeleted, DeletedId = _recurring.DeletedId, IsActive = _recurring.IsActive, AccountId = _recurring.AccountId, CategoryId = _category.Id, InitialDate = _initialDate, Frequency = _frequency, FrequencyDays = days, EstimatedAmount = amount, NumberOfPayments = _isPermanent ? (int?)null : repetitions, Remarks = _remarks, PrevCategoryId = _recurring.PrevCategoryId, PrevFrequency = _recurring.PrevFrequency, PrevInitialDate = _recurring.PrevInitialDate, PrevLoanName = _recurring.PrevLoanName };

            int result;
            // Id 0 adds a new reminder; any other Id updates the stored one.
            if (recurring.Id == 0)
            {
                result = await GlobalData.DatabaseService.AddItemAsync(recurring);
            }
            else
            {
                result = await GlobalData.DatabaseService.UpdateItemAsync(recurring);
            }

            // Each exclusion's flags decide what is written: new and kept is added, stored and
            // deleted is removed, stored and edited is updated. New and deleted, or stored and
            // untouched, is skipped.
            foreach (var exclusion in Exclusions)
            {
                if (exclusion.Id == 0 && !exclusion.IsDeleted)
                {
                    // The int returned by the reminder's add or update becomes the exclusion's
                    // RecurringId.
                    await GlobalData.DatabaseService.AddItemAsync(GetExclusionItem(exclusion, result));
                }
                else if (exclusion.Id > 0 && exclusion.IsDeleted)
                {
                    await GlobalData.DatabaseService.DeleteItem(exclusion.Id, ItemType.Exclusion);
                }
                else if (exclusion.Id > 0 && exclusion.Updated)
                {
                    await GlobalData.DatabaseService.UpdateItemAsync(GetExclusionItem(exclusion, result));
                }
            }

            return result;
        }

        private static RecurringExclusionItem GetExclusionItem(RecurringExclusionItemViewModel exclusion, int recurringId)
        {
            // Copies the exclusion's current and previous values into a storable item for the
            // given reminder.
            return new RecurringExclusionItem() { Id = exclusion.Id, RecurringId = recurringId, IsSynced = false, ExclusionType = exclusion.ExclusionType, ExcludedMonth = exclusion.ExcludedMonth, ExcludedRangeStart = exclusion.ExcludedRangeStart, ExcludedRangeEnd = exclusion.ExcludedRangeEnd, PrevExclusionType = exclusion.PrevExclusionType, PrevExcludedMonth = exclusion.PrevExcludedMonth, PrevExcludedRangeStart = exclusion.PrevExcludedRangeStart, PrevExcludedRangeEnd = exclusion.PrevExcludedRangeEnd };
        }

        /// <summary>
        /// Being async void, this can't be awaited by callers, so the form may finish refilling
        /// after ClearData returns.
        /// </summary>
        public override async void ClearData()
        {
            base.ClearData();

            // The new item keeps the current first date, frequency and category. It also replaces
            // _recurring, so a later save copies that item's defaults into the fields the form
            // doesn't edit.
            await SetLocalVariables(new RecurringItem() { InitialDate = _initialDate, Frequency = _frequency, CategoryId = _category?.Id });
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // _recurring is null only before the first load, so later Initialize calls keep the
            // form's edits.
            if (_recurring == null)
            {
                if (Id == 0)
                {
                    var item = new RecurringItem() { Frequency = BillFrequency.Monthly, InitialDate = DateTime.Today };
                    // A Date query value that parses replaces today as the first date; text that
                    // doesn't parse is ignored.
                    if (!string.IsNullOrEmpty(Date) && DateTime.TryParse(Date, out DateTime initialDate))
                    {
                        item.InitialDate = initialDate;
                    }
                    await SetLocalVariables(item);
                }
                else
                {
                    // Id must name a stored recurring here, because SetLocalVariables reads the
                    // fields of the result.
                    await SetLocalVariables(await GlobalData.DatabaseService.GetItemAsync(Id, ItemType.Recurring) as RecurringItem);
                }
            }

            if (!string.IsNullOrEmpty(SelectedCategoryId) && int.TryParse(SelectedCategoryId, out int categoryId))
            {
                // Cleared once applied, so later calls don't apply the same value again.
                SelectedCategoryId = null;
                Category = await GetCategoryViewModel(categoryId);
            }
        }

        private async Task DoSelectCategory()
        {
            // Passes TransactionType.All, as an int, as the type query value.
            await Shell.Current.GoToAsync($"CategorySelectionPage?SelectedTransactionType={(int)TransactionType.All}");
        }

        private async Task DoAddExclusion()
        {
            // A new exclusion defaults to excluding the current month, with a range from today to
            // today for the range types.
            var exclusion = new RecurringExclusionItemViewModel() { ExclusionType = ExclusionType.Month, ExcludedMonth = (Month)DateTime.Today.Month, ExcludedRangeStart = DateTime.Today, ExcludedRangeEnd = DateTime.Today };

            var result = await Shell.Current.Navigation.ShowPopupAsync(new ExclusionEditionPopup(this, exclusion));

            // The exclusion is added only when the popup was saved, and it reaches the database at
            // the next DoSave.
            if (result != null && result.Saved)
            {
                Exclusions.Add(result.Exclusion);
            }
        }

        private async Task DoEditExclusion(RecurringExclusionItemViewModel exclusion)
        {
            var result = await Shell.Current.Navigation.ShowPopupAsync(new ExclusionEditionPopup(this, exclusion));

            if (result != null && result.Saved)
            {
                // Marks the exclusion for update on save; the flag matters only for an exclusion
                // that already has an Id.
                result.Exclusion.Updated = true;
                result.Exclusion.Refresh();
            }
        }

        private Task DoDeleteExclusion(RecurringExclusionItemViewModel exclusion)
        {
            // The item stays in the collection with this flag. DoSave deletes it if it is stored
            // and skips it if it is new.
            exclusion.IsDeleted = true;
            return Task.CompletedTask;
        }
    }
}
