/*
 * Requires a destination account only for transfers: every other transaction type passes. It reads
 * the owning TransactionEditionViewModel rather than the validated value, and owners of other
 * types fail.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Obleza.Contracts.Enums;
using Obleza.ViewModels.ItemEdition;

namespace Obleza.Validation
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class SelectedDestinationAccountValidator : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var isValid = false;
            var item = validationContext.ObjectInstance as TransactionEditionViewModel;
            if (item is not null)
            {
                if (item.TransactionType != TransactionType.Transfer)
                    isValid = true;
                else
                    isValid = item.DestinationAccount is not null && item.DestinationAccount.Id > 0;
            }

            return isValid ? ValidationResult.Success : new ValidationResult(ErrorMessage, new[] {validationContext.MemberName});
        }
    }
}
