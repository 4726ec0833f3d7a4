/*
 * Requires a recurring item to be chosen for Loan and LoanAmortization transactions, while every
 * other type passes. The owner must be a TransactionEditionViewModel, or validation fails.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Obleza.Contracts.Enums;
using Obleza.ViewModels.ItemEdition;

namespace Obleza.Validation
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class SelectedLoanValidator : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var isValid = false;
            var item = validationContext.ObjectInstance as TransactionEditionViewModel;
            if (item is not null)
            {
                if (item.TransactionType != TransactionType.Loan
                    && item.TransactionType != TransactionType.LoanAmortization)
                    isValid = true;
                else
                    isValid = item.Recurring is not null && item.Recurring.Id > 0;
            }

            return isValid ? ValidationResult.Success : new ValidationResult(ErrorMessage, new[] {validationContext.MemberName});
        }
    }
}
