/*
 * Adds attribute-based property validation to the dashboard view model by delegating to a
 * ValidationErrors instance and exposing it as INotifyDataErrorInfo. A setter calls
 * ValidateProperty, which stores the messages, raises ErrorsChanged for each property it touches
 * and then raises a change for "<name>Errors". Each relayed ErrorsChanged also re-raises
 * HasErrors.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Obleza.ViewModels.Base
{
    /// <summary>
    /// A dashboard (month selector, account selector, items) whose fields are validated like an edition page.
    /// </summary>
    public class ItemsValidationViewModelBase : DashboardViewModel, INotifyDataErrorInfo
    {
        private readonly ValidationErrors _errors;

        public ItemsValidationViewModelBase(bool shouldSyncDate) : base(shouldSyncDate)
        {
            _errors = new ValidationErrors(this);
            // The event is relayed with this view model as sender, and only then does
            // OnErrorsChanged run, so HasErrors is re-raised after the error change.
            _errors.ErrorsChanged += (sender, e) =>
            {
                ErrorsChanged?.Invoke(this, e);
                OnErrorsChanged(this, e);
            };
        }

        public bool HasErrors => _errors.HasErrors;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public IEnumerable GetErrors(string propertyName) => _errors.GetErrors(propertyName);

        protected string GetErrorsString(string propertyName) => _errors.GetErrorsString(propertyName);

        public virtual void ValidateProperty(object value, [CallerMemberName] string propertyName = null)
        {
            _errors.Validate(value, propertyName);
            OnPropertyChanged($"{propertyName}Errors");
        }

        /// <summary>
        /// An override must call this base method, or HasErrors stops being re-raised.
        /// </summary>
        public virtual void OnErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            OnPropertyChanged(nameof(HasErrors));
        }
    }
}
