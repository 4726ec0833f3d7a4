/*
 * Makes a field mandatory only while the owning PasswordEditionViewModel has a non-empty Password.
 * With no password, or an owner of another type, the field always passes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Obleza.ViewModels.ItemEdition;

namespace Obleza.Validation
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class RequiredWhenPasswordSetValidator : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var isPasswordSet = false;
            if (validationContext.ObjectInstance is PasswordEditionViewModel)
            {
                var passwordItem = (PasswordEditionViewModel) validationContext.ObjectInstance;
                if (passwordItem is not null)
                    isPasswordSet = !string.IsNullOrEmpty(passwordItem.Password);
            }

            // Empty text counts as missing, just like null. The cast runs only when a password is
            // set, and it needs a string-typed member.
            return !isPasswordSet || !string.IsNullOrEmpty((string) value)
                ? ValidationResult.Success
                : new ValidationResult(ErrorMessage, new[] {validationContext.MemberName});
        }
    }
}
