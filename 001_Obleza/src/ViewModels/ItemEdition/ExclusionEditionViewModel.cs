/*
 * Edits one recurring exclusion in a popup. It copies the exclusion's type, month and date range
 * into separate fields, lets the user change them, and writes them back only when OK is pressed.
 * Initialize must run after Exclusion is assigned, because it reads every field from it. Each
 * field setter re-runs validation of IsValidRange, and each change in errors makes the OK command
 * re-check whether it can run, so OK stays disabled while any error exists. The outcome reaches
 * the opener through SaveOrCancelEvent: a result with Saved true and the edited exclusion on OK,
 * or null on close.
 */
using Obleza.Contracts;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Resources;
using Obleza.Services;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Obleza.Views.ItemEdition;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Obleza.Validation;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace Obleza.ViewModels.ItemEdition
{
    public class ExclusionEditionViewModel : ItemEditionViewModel
    {
        private RecurringExclusionItemViewModel _exclusion;
        private ExclusionType _exclusionType;

        private Month _excludedMonth;
        private DateTime _excludedRangeStart;
        private DateTime _excludedRangeEnd;
        /// <summary>
        /// Popup dimensions, set in Initialize from the size of the main page.
        /// </summary>
        private Size _size;
        private bool _isValidRange;
        private ICommand _okCommand;
        private ICommand _closeCommand;

        protected override string PageName => "ExclusionEdit";

        /// <summary>
        /// Raised once per outcome; handlers must treat a null argument as a cancel.
        /// </summary>
        public event EventHandler<EditRecurringExclusionPopupResult> SaveOrCancelEvent;

        public Size PopupSize
        {
            get { return _size; }
            set { SetProperty(ref _size, value); }
        }

        public RecurringExclusionItemViewModel Exclusion
        {
            get { return _exclusion; }
            set { SetProperty(ref _exclusion, value); }
        }

        public ExclusionType ExclusionType
        {
            get { return _exclusionType; }
            // The value passed is the stored flag; re-running validation after the type changes
            // lets the attribute on IsValidRange reassess the new combination.
            set { SetProperty(ref _exclusionType, value); ValidateProperty(IsValidRange, nameof(IsValidRange)); }
        }

        public Month ExcludedMonth
        {
            get { return _excludedMonth; }
            set { SetProperty(ref _excludedMonth, value); ValidateProperty(IsValidRange, nameof(IsValidRange)); }
        }

        public DateTime ExcludedRangeStart
        {
            get { return _excludedRangeStart; }
            set 
            { 
                // The start and end setters keep the start no later than the end by moving the
                // other bound. Setting the start past the end pulls the end up to it, and the
                // nested end setter then finds the two equal and goes no further.
                SetProperty(ref _excludedRangeStart, value);
                if (_excludedRangeEnd < _excludedRangeStart)
                {
                    ExcludedRangeEnd = ExcludedRangeStart;
                }
                ValidateProperty(IsValidRange, nameof(IsValidRange));
            }
        }

        public DateTime ExcludedRangeEnd
        {
            get { return _excludedRangeEnd; }
            set 
            { 
                SetProperty(ref _excludedRangeEnd, value);
                // Mirror of the start setter: an end earlier than the start drags the start down
                // to it.
                if (_excludedRangeStart > _excludedRangeEnd)
                {
                    ExcludedRangeStart = ExcludedRangeEnd;
                }
                ValidateProperty(IsValidRange, nameof(IsValidRange));
            }
        }

        [DuplicatedExclusionValidator(ErrorMessageResourceName = "DuplicatedExclusionString", ErrorMessageResourceType = typeof(AppResources))]
        public bool IsValidRange
        {
            get { return _isValidRange; }
            set { SetProperty(ref _isValidRange, value); }
        }

        public string IsValidRangeErrors
        {
            get { return GetErrorsString(nameof(IsValidRange)); }
        }

        public RecurringEditionViewModel Recurring { get; set; }

        public IEnumerable<ExclusionType> ExclusionTypes
        {
            get
            {
                // A new list is built on each read.
                return new List<ExclusionType>() { ExclusionType.Month, ExclusionType.DateRange, ExclusionType.DateRangeNonRepetitive };
            }
        }

        public IEnumerable<Month> MonthList
        {
            get
            {
                return new List<Month>() { Month.January, Month.February, Month.March, Month.April, Month.May, Month.June, Month.July, Month.August, Month.September, Month.October, Month.November, Month.December };
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Leaves a margin around the popup; for a 400 by 800 main page the popup is 340 by
            // 680.
            PopupSize = new Size(Application.Current.MainPage.Width - 60, Application.Current.MainPage.Height - 120);
            ExclusionType = Exclusion.ExclusionType;
            ExcludedMonth = Exclusion.ExcludedMonth;
            // The start is assigned before the end. A loaded start later than the current end
            // first pushes the end up, and the next line then stores the loaded end.
            ExcludedRangeStart = Exclusion.ExcludedRangeStart;
            ExcludedRangeEnd = Exclusion.ExcludedRangeEnd;
        }

        /// <summary>
        /// Created lazily and cached, so OnErrorsChanged refreshes the same instance the view is
        /// bound to.
        /// </summary>
        public ICommand OkCommand => _okCommand ?? (_okCommand = new Command(DoOk, CanExecuteOk));
        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new Command(Cancel));

        private bool CanExecuteOk(object arg)
        {
            return !HasErrors;
        }

        public override void OnErrorsChanged(object sender, System.ComponentModel.DataErrorsChangedEventArgs e)
        {
            // The cast holds because the getter only ever creates a Command; ChangeCanExecute
            // makes the bound button re-query CanExecuteOk.
            base.OnErrorsChanged(sender, e);
            ((Command)this.OkCommand).ChangeCanExecute();
        }

        private void DoOk(object obj)
        {
            var result = new EditRecurringExclusionPopupResult() { Saved = true };
            // Edits go straight into the same Exclusion object the caller passed in, and clearing
            // IsSynced marks it as changed.
            _exclusion.ExcludedMonth = ExcludedMonth;
            _exclusion.ExcludedRangeEnd = ExcludedRangeEnd;
            _exclusion.ExcludedRangeStart = ExcludedRangeStart;
            _exclusion.ExclusionType = ExclusionType;
            Exclusion.IsSynced = false;

            result.Exclusion = this._exclusion;

            SaveOrCancelEvent?.Invoke(this, result);
        }

        private void Cancel()
        {
            // Nothing is written to Exclusion before OK, so closing needs no rollback.
            SaveOrCancelEvent?.Invoke(this, null);
        }
    }
}
