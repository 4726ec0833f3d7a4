/*
 * Requires a category for ordinary transactions. Transfer, Loan and LoanAmortization are exempt,
 * since other attributes check those types. Every other type needs a Category with a positive Id,
 * and owners that aren't a TransactionEditionViewModel fail.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Obleza.Contracts.Enums;
using Obleza.ViewModels.ItemEdition;

namespace Obleza.Validation
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class SelectedTransactionCategoryValidator : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var isValid = false;
            var item = validationContext.ObjectInstance as TransactionEditionViewModel;
            if (item is not null)
            {
                if (item.TransactionType == TransactionType.Transfer
                    || item.TransactionType == TransactionType.Loan
                    || item.TransactionType == TransactionType.LoanAmortization)
                    isValid = true;
                else
                    isValid = item.Category is not null && item.Category.Id > 0;
            }


            return isValid ? ValidationResult.Success : new ValidationResult(ErrorMessage, new[] {validationContext.MemberName});
        }
    }
}
