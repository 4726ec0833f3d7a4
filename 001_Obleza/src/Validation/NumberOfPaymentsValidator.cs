/*
 * Accepts a payment count only if it is a string that parses to an integer of at least 1. Unlike
 * the neighbouring validators, it ignores the owning object.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Obleza.Validation
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class NumberOfPaymentsValidator : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var isValid = false;
            var numberOfPayments = string.Empty;
            var min = 0;
            min = 1;
            if (value is string strValue)
            {
                // The entered text is kept so the error message can show it. It stays empty for
                // null or non-string values.
                numberOfPayments = strValue;
                var intValue = int.MinValue;
                if (int.TryParse(strValue, out intValue))
                    isValid = intValue >= min;
            }

            // The entered text fills {0} of the message and the minimum, 1, fills {1}. For
            // example, "0" and "two" both fail.
            return isValid
                ? ValidationResult.Success
                : new ValidationResult(string.Format(ErrorMessageString, numberOfPayments, min),
                    new[] {validationContext.MemberName});
        }
    }
}
