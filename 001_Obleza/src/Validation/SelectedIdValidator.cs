/*
 * Checks that another property, named in the constructor, holds a positive id. That property may
 * hold an IItemDisplayBase with Id above zero or a plain int above zero. The property is read by
 * reflection from the validated object, and the validated value itself is ignored.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using Obleza.Contracts.Interfaces;

namespace Obleza.Validation
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class SelectedIdValidator : ValidationAttribute
    {
        private string _propertyName;

        public SelectedIdValidator(string propertyName)
        {
            _propertyName = propertyName;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var isValid = false;
            var type = validationContext.ObjectType;
            // GetProperty(string) matches public properties by exact, case-sensitive name. If no
            // property matches, propertyInfo is null and the check fails.
            var propertyInfo = type.GetProperty(_propertyName);
            if (propertyInfo != null)
            {
                var item = propertyInfo.GetValue(validationContext.ObjectInstance, null);
                if (item is IItemDisplayBase itemDisplayBase)
                    isValid = itemDisplayBase.Id > 0;
                else if (item is int)
                    isValid = ((int?) item).HasValue && ((int?) item).Value > 0;
            }

            return isValid
                ? ValidationResult.Success
                : new ValidationResult(ErrorMessage, new[] {validationContext.MemberName});
        }
    }
}
