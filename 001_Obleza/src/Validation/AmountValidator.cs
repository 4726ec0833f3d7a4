/*
 * Accepts a value only when it is a string that parses as a double. That number must be above zero
 * unless IsNegativeAllowed is set, in which case any parsed number passes. Null, non-string or
 * unparsable values fail, with ErrorMessage tied to the member name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Obleza.Validation
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class AmountValidator : ValidationAttribute
    {
        public bool IsNegativeAllowed { get; set; } = false;

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            bool isValid = false;

            if (value is string)
            {
                string valueString = (string)value;

                double amount = double.MinValue;

                if (double.TryParse(valueString, out amount))
                {
                    // With IsNegativeAllowed false, zero fails: "0" parses to 0, and 0 > 0 is
                    // false. With it true, "-3" and "0" both pass.
                    isValid = this.IsNegativeAllowed || amount > 0;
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
