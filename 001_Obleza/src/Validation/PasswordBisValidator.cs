/*
 * Confirms a repeated password: the value must equal the Password of the owning
 * PasswordEditionViewModel. When that Password is null or empty, or the owner is of another type,
 * any value passes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Obleza.ViewModels.ItemEdition;

namespace Obleza.Validation
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class PasswordBisValidator : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var password = string.Empty;
            if (validationContext.ObjectInstance is PasswordEditionViewModel)
            {
                var passwordItem = (PasswordEditionViewModel) validationContext.ObjectInstance;
                if (passwordItem is not null)
                    password = passwordItem.Password;
            }

            // The == comparison is ordinal and case-sensitive. The cast is evaluated only when a
            // password exists, and it needs a string member. A null value then fails.
            return string.IsNullOrEmpty(password) || (string) value == password
                ? ValidationResult.Success
                : new ValidationResult(ErrorMessage, new[] {validationContext.MemberName});
        }
    }
}
