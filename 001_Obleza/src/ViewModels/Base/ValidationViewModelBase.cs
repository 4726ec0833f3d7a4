/*
 * Gives a plain observable view model attribute-based property validation through a
 * ValidationErrors instance, relaying its ErrorsChanged as this view model's own
 * INotifyDataErrorInfo event. Unlike the items base, it raises no HasErrors change.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.CommunityToolkit.ObjectModel;

namespace Obleza.ViewModels.Base
{
    public class ValidationViewModelBase : ObservableObject, INotifyDataErrorInfo
    {
        private readonly ValidationErrors _errors;

        public ValidationViewModelBase()
        {
            _errors = new ValidationErrors(this);
            _errors.ErrorsChanged += (sender, e) => ErrorsChanged?.Invoke(this, e);
        }

        public bool HasErrors => _errors.HasErrors;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public IEnumerable GetErrors(string propertyName) => _errors.GetErrors(propertyName);

        protected string GetErrorsString(string propertyName) => _errors.GetErrorsString(propertyName);

        public virtual void ValidateProperty(object value, [CallerMemberName] string propertyName = null)
        {
            _errors.Validate(value, propertyName);
            // Validating "AmountString", for example, raises a change for "AmountStringErrors".
            OnPropertyChanged($"{propertyName}Errors");
        }
    }
}
