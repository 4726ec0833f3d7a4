/*
 * Rejects a category whose trimmed, upper-cased name matches another non-deleted category. A clash
 * needs the same account, transaction type and parent category, so equal names under different
 * parents or accounts are allowed. A null Categories list always passes, and the error text is
 * formatted with the category name.
 */
using Obleza.ViewModels.ItemEdition;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace Obleza.Validation
{
    internal sealed class DuplicatedCategoryValidator : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            bool isValid = false;

            CategoryEditionViewModel categoryViewModel = validationContext.ObjectInstance as CategoryEditionViewModel;

            if (categoryViewModel != null)
            {
                // Account.Id is read only for items whose name already matches, because && stops
                // evaluating at the first false term. The Id check leaves out the category being
                // edited itself.
                isValid = categoryViewModel.Categories == null || !categoryViewModel.Categories.Any(
                    a => a.Name.Trim().ToUpper() == categoryViewModel.Name.Trim().ToUpper() &&
                        a.AccountId == categoryViewModel.Account.Id &&
                        a.TransactionType == categoryViewModel.TransactionType &&
                        a.ParentCategoryId == categoryViewModel.ParentCategoryId &&
                        a.Id != categoryViewModel.Id &&
                        !a.IsDeleted);
            }

            if (isValid)
            {
                return ValidationResult.Success;
            }
            else
            {
                return new ValidationResult(string.Format(base.ErrorMessageString, categoryViewModel.Name), new[] { validationContext.MemberName });
            }
        }
    }
}
