/*
 * Pairs a category name read from an imported CSV with the app category chosen for it. Setting
 * Category validates the choice and refreshes the error text bound to CategoryErrors.
 * IsCategoryMapped only reports whether any category is set.
 */
using Obleza.Contracts.Enums;
using Obleza.Resources;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Obleza.Validation;

namespace Obleza.Helpers.Import
{
    public class CategoryMapping : ValidationViewModelBase
    {
        private CategoryItemViewModel _category;

        public string CSVCategoryName { get; set; }

        public TransactionType TransactionType { get; set; }

        public bool IsCategoryMapped
        {
            get
            {
                return Category != null;
            }
        }

        public CategoryMapping(string csvName, CategoryItemViewModel category)
        {
            CSVCategoryName = csvName;
            // This assignment goes through the setter, so the mapping is validated and its errors
            // recorded as soon as it is built.
            Category = category;
        }

        [SelectedIdValidator("Category", ErrorMessageResourceName = "MustSelectCategoryString", ErrorMessageResourceType = typeof(AppResources))]
        public CategoryItemViewModel Category
        {
            get { return _category; }
            set
            {
                SetProperty(ref _category, value, "Category");
                ValidateProperty(value, "Category");
                // CategoryErrors has no setter, so this raise is what makes bound views re-read
                // the errors ValidateProperty just stored.
                OnPropertyChanged("CategoryErrors");
            }
        }

        public string CategoryErrors
        {
            get { return GetErrorsString("Category"); }
        }
    }
}
