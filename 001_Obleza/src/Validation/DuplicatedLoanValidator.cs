/*
 * Rejects a loan name already used by another non-deleted loan in the view model's Loans list.
 * Names are compared trimmed and upper-cased, and the loan being edited is left out by Id. The
 * error text is formatted with the entered LoanName.
 */
using Obleza.ViewModels.ItemEdition;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace Obleza.Validation
{
    internal sealed class DuplicatedLoanValidator : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            bool isValid = false;

            LoanEditionViewModel loanViewModel = validationContext.ObjectInstance as LoanEditionViewModel;

            if (loanViewModel != null)
            {
                // Example: editing loan 7 to " car " fails if loan 3 is named "CAR" and is not
                // deleted. It passes if loan 3 is deleted or if the only match is loan 7 itself.
                isValid = !loanViewModel.Loans.Any(
                    a => a.LoanName.Trim().ToUpper() == loanViewModel.LoanName.Trim().ToUpper() &&
                        a.Id != loanViewModel.Id &&
                        !a.IsDeleted);
            }

            if (isValid)
            {
                return ValidationResult.Success;
            }
            else
            {
                return new ValidationResult(string.Format(base.ErrorMessageString, loanViewModel.LoanName), new[] { validationContext.MemberName });
            }
        }
    }
}
