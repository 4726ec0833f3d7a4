/*
 * Keeps the validation messages of an owner object, property by property, filled by running the
 * owner's data annotation attributes on one property at a time. Validate replaces one property's
 * messages and raises ErrorsChanged, which the view model bases relay. GetErrors and
 * GetErrorsString read the messages back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Obleza.ViewModels.Base
{
    /// <summary>
    /// The INotifyDataErrorInfo bookkeeping of ItemEditionViewModel, shared by the validation bases
    /// that cannot derive from it.
    /// </summary>
    public class ValidationErrors
    {
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();
        private readonly object _owner;

        public ValidationErrors(object owner)
        {
            _owner = owner;
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => _errors.Any(propErrors => propErrors.Value.Any());

        public IEnumerable GetErrors(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                // A null or empty name returns every stored message, flattened into one list.
                return _errors.TryGetValue(propertyName, out var errors) ? errors.ToList() : new List<string>();
            }
            return _errors.SelectMany(err => err.Value).ToList();
        }

        public string GetErrorsString(string propertyName)
        {
            // Two messages A and B give "- A\r\n- B"; no messages give an empty string.
            return string.Join("\r\n", GetErrors(propertyName).Cast<string>().Select(error => $"- {error}"));
        }

        public void Validate(object value, string propertyName)
        {
            // propertyName must name a public property of the owner, whose validation attributes
            // decide the result.
            var context = new ValidationContext(_owner, null, null) { MemberName = propertyName };
            var validationResults = new List<ValidationResult>();
            Validator.TryValidateProperty(value, context, validationResults);

            // Old messages are dropped and the change is raised even when the value is now valid,
            // so shown errors clear. A result naming no member is not stored.
            _errors.Remove(propertyName);
            ErrorsChanged?.Invoke(_owner, new DataErrorsChangedEventArgs(propertyName));

            foreach (var property in validationResults.SelectMany(r => r.MemberNames, (r, name) => (r, name)).GroupBy(p => p.name))
            {
                _errors[property.Key] = property.Select(p => p.r.ErrorMessage).ToList();
                ErrorsChanged?.Invoke(_owner, new DataErrorsChangedEventArgs(property.Key));
            }
        }
    }
}
