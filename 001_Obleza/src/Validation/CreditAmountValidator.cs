/*
 * Checks an amount only when the validated object is an AccountEditionViewModel whose AccountType
 * is CreditCard, and every other account type passes outright. For a credit card the value must be
 * a string that parses as a non-negative double. A validated object of any other type fails, since
 * isValid stays false.
 */
using Obleza.Contracts.Enums;
using Obleza.ViewModels.ItemEdition;
using System;
using System.ComponentModel.DataAnnotations;

namespace Obleza.Validation
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class CreditAmountValidator : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            bool isValid = false;

            if (validationContext.ObjectInstance is AccountEditionViewModel accountViewModel)
            {
                if (accountViewModel.AccountType != AccountType.CreditCard)
                {
                    isValid = true;
                }
                else
                {
                    if (value is string)
                    {
                        string valueString = (string)value;

                        double amount = double.MinValue;

                        if (double.TryParse(valueString, out amount))
                        {
                            // Unlike AmountValidator, zero is accepted here: "0" gives 0 >= 0,
                            // which is true, while "-5" fails and "abc" fails because parsing does
                            // not succeed.
                            isValid = amount >= 0;
                        }
                    }
                }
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
