/*
 * Turns stored category records into display view models, adding an image picked by the category's
 * image index and the name of its parent category. GetCategoryViewModels finds each parent by
 * searching the same input sequence, then passes both records to GetCategoryViewModel.
 */
using System.Collections.Generic;
using System.Linq;
using Obleza.Converters;
using Obleza.Models;
using Obleza.ViewModels.DataDisplay;
using Xamarin.Forms;

namespace Obleza.Helpers.ModelHelpers
{
    public static class CategoriesHelper
    {
        private static CategoryImageIndexToImageSourceConverter _imageConverter;
        public static CategoryImageIndexToImageSourceConverter ImageConverter
        {
            // Returns the stored converter when the field is set, and otherwise creates a new
            // converter on each access.
            get => _imageConverter ?? new CategoryImageIndexToImageSourceConverter();
        }

        public static IEnumerable<CategoryItemViewModel> GetCategoryViewModels(this IEnumerable<CategoryItem> categories)
        {
            // Select is deferred, so the mapping and the parent lookups run again each time the
            // result is enumerated. A parent missing from the input leaves ParentCategoryName
            // empty.
            return categories.Select(c => GetCategoryViewModel(c, categories.FirstOrDefault(p => p.Id == c.ParentCategoryId)));
        }

        public static CategoryItemViewModel GetCategoryViewModel(CategoryItem category, CategoryItem parentCategory)
        {
            return new CategoryItemViewModel
            {
                AccountId = category.AccountId,
                Id = category.Id,
                IsDeleted = category.IsDeleted,
                IsSynced = category.IsSynced,
                ParentCategoryId = category.ParentCategoryId,
                IsParentCategory = category.ParentCategoryId == null,
                ImageIndex = category.ImageIndex,
                Name = category.Name,
                Image = (ImageSource)ImageConverter.Convert(category.ImageIndex, typeof(int), null,
                             System.Globalization.CultureInfo.CurrentCulture),
                IsActive = category.IsActive,
                TransactionType = category.TransactionType,
                IsFavorite = category.IsFavorite,
                ParentCategoryName = parentCategory != null ? parentCategory.Name : string.Empty
            };
        }
    }
}
