/*
 * Base view model for Shell add/edit pages: Shell sets the ItemId, IsBack and FromEdit query
 * values as strings, and Initialize parses ItemId into Id, which switches IsEditMode and the title
 * between add and edit. Save blocks re-entry, awaits the subclass's DoSave, marks new data,
 * broadcasts a DataUpdated message, then either navigates back or resets the form when AddMore is
 * set. Validation runs data-annotation attributes per property, keeps the messages in a dictionary
 * and reports them through INotifyDataErrorInfo. Each errors change, and each IsSyncing message,
 * re-evaluates whether the save command can run. Initialize subscribes to the message and the
 * event that Finalize removes, so the two calls are meant to be paired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Obleza.Contracts.Messages;
using Obleza.Helpers;
using Obleza.Resources;
using Obleza.Services;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.Base
{

    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    [QueryProperty(nameof(IsBack), nameof(IsBack))]
    [QueryProperty(nameof(FromEdit), nameof(FromEdit))]
    public class ItemEditionViewModel : ViewModelBase, INotifyDataErrorInfo
    {
        private ICommand _saveCommand;
        private ICommand _cancelCommand;
        private bool _isAddFromEdit;
        private bool _addMore;
        private bool _isSaving;
        /// <summary>
        /// Keyed by property name; a property's list is removed before it is revalidated and is
        /// re-added only if validation returns messages for it.
        /// </summary>
        private Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        public override double? BottomMargin => 16;
        public int Id { get; set; }
        public string IsBack { get; set; }
        public string FromEdit { get; set; }
        public string ItemId { get; set; }

        /// <summary>
        /// Any Id of zero or below counts as add mode.
        /// </summary>
        public bool IsEditMode { get { return this.Id > 0; } }
        public bool IsAddFromEdit
        {
            get => _isAddFromEdit;
            set => SetProperty(ref _isAddFromEdit, value);
        }
        public bool AddMore
        {
            get => _addMore;
            set => SetProperty(ref _addMore, value);
        }
        public virtual string PageTitle
        { get { return string.Empty; } }
        public string Title
        {
            get { return GetTitleText() + " " + PageTitle; }
        }

        public ICommand SaveCommand
        {
            // Created once on first access; CanExecuteSave is only re-queried when
            // RaiseCanExecuteChanged is called.
            get => _saveCommand ??= new AsyncCommand(Save, CanExecuteSave);
        }
        public ICommand CancelCommand
        {
            get => _cancelCommand ??= new Command(Cancel);
        }

        protected async virtual Task Save()
        {
            if (_isSaving) return;
            _isSaving = true;
            IsBusy = true;
            // Awaiting a short delay yields to the UI loop before DoSave runs, so the IsBusy
            // change can be processed first.
            await Task.Delay(20);
            // The returned id replaces Id, so a new item saved with AddMore off leaves the view
            // model in edit mode.
            this.Id = await DoSave();
            GlobalData.IsNewDataAvailable = true;
            MessagingCenter.Send<DatabaseService, DataUpdatedMessage>(GlobalData.DatabaseService, "DataUpdated", new DataUpdatedMessage());
            await ReturnValue();
            IsBusy = false;
            _isSaving = false;
        }

        private bool CanExecuteSave(object arg)
        {
            // Save stays disabled while any property has a message or a sync is running.
            return !HasErrors && !GlobalData.IsSyncing;
        }   

        private async void Cancel()
        {
            await Shell.Current.GoToAsync("..");
        }

        /// <summary>
        /// The base version saves nothing and returns 0; subclasses override it to persist the item
        /// and return its id.
        /// </summary>
        protected virtual Task<int> DoSave()
        {
            return Task.FromResult(0);
        }

        public virtual async Task ReturnValue()
        {
            if (!AddMore)
            {
                // Goes back one page and passes ItemSaved=true as a query value to the previous
                // page.
                await Shell.Current.GoToAsync("..?ItemSaved=true");
            }
            else
            {
                // With AddMore the page stays open, and resetting Id to 0 makes the next save
                // create another item.
                ClearData();
            }
        }
        public virtual void ClearData()
        {
            Id = 0;
        }

        public async override Task Initialize()
        {
            await base.Initialize();
            // Only whether FromEdit is non-empty matters; its value is never read.
            if (!string.IsNullOrEmpty(FromEdit)) IsAddFromEdit = true;
            // "42" gives Id 42 and edit mode; a missing or non-numeric ItemId leaves Id unchanged.
            if (int.TryParse(ItemId, out int val))
            {
                Id = val;
                OnPropertyChanged(nameof(IsEditMode));
            }
            MessagingCenter.Subscribe<SyncService, IsSyncingMessage>(this, "IsSyncing", OnIsSyncingMessage);
            ErrorsChanged += OnErrorsChanged;
            // Title depends on Id, so it is refreshed after parsing.
            OnPropertyChanged(nameof(Title));

        }

        public async override Task Finalize()
        {
            MessagingCenter.Unsubscribe<SyncService, IsSyncingMessage>(this, "IsSyncing");
            await base.Finalize();
            ErrorsChanged -= OnErrorsChanged;

        }


        protected string GetTitleText()
        {
            string titleText = string.Empty;
            if (Id > 0)
            {
                titleText = AppResources.EditString;
            }
            else
            {
                titleText = AppResources.AddString;
            }
            return titleText;
        }


        /// <summary>
        /// CanExecuteSave reads GlobalData.IsSyncing, so every change of sync state must re-query
        /// the command.
        /// </summary>
        private void OnIsSyncingMessage(SyncService sender, IsSyncingMessage message)
        {
            ((AsyncCommand)SaveCommand).RaiseCanExecuteChanged();
        }

        #region INotifyDataErrorInfo
        /// <summary>
        /// Empty lists do not count; only a property with at least one message makes this true.
        /// </summary>
        public bool HasErrors => _errors.Any(propErrors => propErrors.Value.Any());

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;
        public IEnumerable GetErrors(string propertyName)
        {
            // Retrieve error message(s) for specified property
            // return a list of error messages if error message(s) exist for property, otherwise return an empty list
            if (!string.IsNullOrEmpty(propertyName))
            {
                if (_errors.ContainsKey(propertyName) && _errors[propertyName].Any())
                    return _errors[propertyName].ToList();
                return new List<string>();
            }
            // A null or empty name returns every message of all properties in one flat list.
            return _errors.SelectMany(err => err.Value.ToList()).ToList();
        }

        protected string GetErrorsString(string propertyName)
        {
            var listErrors = GetErrors(propertyName);
            var result = string.Empty;
            foreach (var error in listErrors)
            {
                // Each message gets a "- " prefix and a CRLF; the final CRLF is cut below, so
                // ["Required","Too long"] gives "- Required\r\n- Too long".
                result += $"- {error}\r\n";
            }
            if (result != string.Empty)
            {
                result = result.Substring(0, result.Length - 2);
            }
            return result;
        }

        public virtual void ValidateProperty(object value, [CallerMemberName] string propertyName = null)
        {
            // With CallerMemberName, calling this from a property setter validates that property
            // against its attributes.
            ValidationContext context = new ValidationContext(this, null, null) { MemberName = propertyName };
            List<ValidationResult> validationResults = new List<ValidationResult>();
            Validator.TryValidateProperty(value, context, validationResults);

            // Clear existing errors for current property
            RemoveErrorsByPropertyName(propertyName);
            HandleValidationResults(validationResults);

            // Raises a "<Name>Errors" notification, for example "NameErrors" for Name, so views
            // can bind to per-property error text.
            OnPropertyChanged($"{propertyName}Errors");
        }

        private void RemoveErrorsByPropertyName(string propertyName)
        {
            if (_errors.ContainsKey(propertyName)) _errors.Remove(propertyName);
            // Raised even when no entry existed, so listeners also see a property becoming valid.
            RaiseErrorsChanged(propertyName);
        }

        private void RaiseErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        private void HandleValidationResults(List<ValidationResult> validationResults)
        {
            // A result naming several members is grouped under each of them.
            var resultsByPropertyName = from result in validationResults
                                        from memberName in result.MemberNames
                                        group result by memberName into groups
                                        select groups;

            foreach (var property in resultsByPropertyName)
            {
                _errors.Add(property.Key, property.Select(r => r.ErrorMessage).ToList());
                RaiseErrorsChanged(property.Key);
            }
        }
        /// <summary>
        /// Hooked to ErrorsChanged in Initialize, so every add or removal refreshes HasErrors,
        /// "Errors" and the save command.
        /// </summary>
        public virtual void OnErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            OnPropertyChanged(nameof(HasErrors));
            OnPropertyChanged("Errors");
            ((AsyncCommand)SaveCommand).RaiseCanExecuteChanged();
        }

        #endregion

    }
}
