/*
 * Validates a repetition count on a RecurringEditionViewModel. Permanent recurrences skip the
 * check; otherwise the value must be a string that parses to an integer of at least 1. Owners of
 * any other type fail.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Obleza.ViewModels.ItemEdition;

namespace Obleza.Validation
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class NumberOfRepetitionsValidator : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var isValid = false;
            var numberOfRepetitions = string.Empty;
            var min = 0;
            if (validationContext.ObjectInstance is RecurringEditionViewModel @object)
            {
                // A permanent item passes whatever this field holds, even empty or unparsable
                // text.
                if (@object.IsPermanent)
                    isValid = true;
                else
                {
                    // min is set only on this path, so a failure for an owner of another type
                    // formats {0} as empty text and {1} as 0.
                    min = 1;
                    if (value is string strValue)
                    {
                        numberOfRepetitions = strValue;
                        var intValue = int.MinValue;
                        // For example, "3" passes, while "0" or "x" fails.
                        if (int.TryParse(strValue, out intValue))
                            isValid = intValue >= min;
                    }
                }

            }

            return isValid
                ? ValidationResult.Success
                : new ValidationResult(string.Format(ErrorMessageString, numberOfRepetitions, min),
                    new[] {validationContext.MemberName});
        }
    }
}
