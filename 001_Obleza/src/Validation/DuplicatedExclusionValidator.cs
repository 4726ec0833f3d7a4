/*
 * Rejects an exclusion that repeats one already on the view model's Recurring item. A Month
 * exclusion clashes with another non-deleted Month exclusion for the same ExcludedMonth. Any other
 * type clashes with a non-deleted non-Month exclusion that has the same range start and end.
 * Objects of other types pass, but an ExclusionEditionViewModel whose Recurring is null fails,
 * since isValid stays false.
 */
using Obleza.ViewModels.ItemEdition;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace Obleza.Validation
{
    internal sealed class DuplicatedExclusionValidator : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            bool isValid = false;

            object instance = validationContext.ObjectInstance;

            if (instance is ExclusionEditionViewModel exclusionViewModel)
            {
                if (exclusionViewModel.Recurring != null)
                {
                    if (exclusionViewModel.ExclusionType == Contracts.Enums.ExclusionType.Month)
                    {
                        // Items with Id 0 always take part in the comparison, even when the edited
                        // exclusion's Id is also 0. A saved item is skipped only when its Id
                        // equals the edited exclusion's Id.
                        isValid = !exclusionViewModel.Recurring.Exclusions.Any(
                        a => (a.Id == 0 || a.Id != exclusionViewModel.Exclusion.Id) &&
                            !a.IsDeleted && (int)a.ExclusionType == (int)exclusionViewModel.ExclusionType &&
                                a.ExcludedMonth == exclusionViewModel.ExcludedMonth);
                    }
                    else
                    {
                        // Non-Month types are not compared with each other, so two different
                        // non-Month types with identical start and end still count as duplicates.
                        isValid = !exclusionViewModel.Recurring.Exclusions.Any(
                          a => (a.Id == 0 || a.Id != exclusionViewModel.Exclusion.Id) &&
                              !a.IsDeleted && (int)a.ExclusionType != (int)Contracts.Enums.ExclusionType.Month &&
                                  a.ExcludedRangeStart == exclusionViewModel.ExcludedRangeStart &&
                                  a.ExcludedRangeEnd == exclusionViewModel.ExcludedRangeEnd);
                    }
                }
            }
            else
            {
                isValid = true;
            }

            if (isValid)
            {
                return ValidationResult.Success;
            }
            else
            {
                return new ValidationResult(base.ErrorMessage, new[] { validationContext.MemberName });
            }
        }
    }
}
