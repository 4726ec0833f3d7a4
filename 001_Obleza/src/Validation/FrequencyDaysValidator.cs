/*
 * Checks that a day count is a positive whole number, but only when the owning item's Frequency is
 * Custom. Any other frequency passes, whatever the field holds. The owning object must implement
 * IFrequencyItem, or validation fails.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces.Helpers;

namespace Obleza.Validation
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class FrequencyDaysValidator : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var isValid = false;
            // For an owner of any other type, item is null and isValid stays false, so the
            // attribute fails there.
            var item = validationContext.ObjectInstance as IFrequencyItem;
            if (item is not null)
            {
                if (item.Frequency != BillFrequency.Custom)
                    isValid = true;
                else if (value is string strValue)
                {
                    var days = int.MinValue;
                    // For example, "7" passes, while "0", "-3", "abc" or a non-string value fail.
                    // On failure, the raw value fills {0} in the error message.
                    if (int.TryParse(strValue, out days))
                        isValid = days > 0;
                }
            }

            return isValid
                ? ValidationResult.Success
                : new ValidationResult(string.Format(ErrorMessageString, value), new[] {validationContext.MemberName});
        }
    }
}
