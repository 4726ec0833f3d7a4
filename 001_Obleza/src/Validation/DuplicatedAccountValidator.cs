/*
 * Rejects an account name already held by another non-deleted account in the view model's Accounts
 * list. Names are compared after trimming and upper-casing, so " cash" and "Cash" collide. The
 * error text is formatted with the entered name.
 */
using Obleza.ViewModels.ItemEdition;
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace Obleza.Validation
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class DuplicatedAccountValidator : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Requires the validated object to be an AccountEditionViewModel with Accounts and
            // Name set, since both are read below without a check.
            AccountEditionViewModel accountViewModel = validationContext.ObjectInstance as AccountEditionViewModel;

            // The Id comparison leaves out the account being edited, so saving an account under
            // its own name does not count as a duplicate.
            if (!accountViewModel.Accounts.Any(
                a => a.Name.Trim().ToUpper() == accountViewModel.Name.Trim().ToUpper() &&
                    a.Id != accountViewModel.Id &&
                    !a.IsDeleted))
            {
                return ValidationResult.Success;
            }
            else
            {
                return new ValidationResult(string.Format(base.ErrorMessageString, accountViewModel.Name), new[] { validationContext.MemberName });
            }
        }
    }
}
