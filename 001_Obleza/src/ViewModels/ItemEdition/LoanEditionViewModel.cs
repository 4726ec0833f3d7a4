/*
 * Backs a page for creating or editing a loan of the active account. Every numeric input is held
 * as text, so each can be validated as it is typed and is parsed only when saving or estimating.
 * Initialize loads either a blank monthly loan or the stored one through SetLocalVariables and
 * computes the estimated amount once. It then subscribes to its own PropertyChanged, so later
 * edits to the amount, rate, payments, frequency or days recompute the estimate; Finalize removes
 * that handler, so the two calls must come in pairs. DoSave parses the texts back into a
 * RecurringItem and adds it or updates it depending on whether Id is zero.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Helpers;
using Obleza.Contracts;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces.Helpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.Services;
using Obleza.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Obleza.Views.ItemEdition;
using Obleza.ViewModels.DataDisplay;
using Obleza.Validation;
using System.ComponentModel;

namespace Obleza.ViewModels.ItemEdition
{
    /// <summary>
    /// Lets Shell navigation pass a Date query value, which becomes the initial date of a new loan.
    /// </summary>
    [QueryProperty(nameof(Date), nameof(Date))]
    public class LoanEditionViewModel : ItemEditionViewModel, IFrequencyItem
    {
        private AccountItemViewModel _account;
        private bool _isDeleted;
        /// <summary>
        /// Kept alongside the deleted flag only to be written back unchanged on save.
        /// </summary>
        private int _deletedId;
        private DateTime _initialDate;
        private BillFrequency _frequency;
        private string _frequencyDaysString;
        private string _remarks;
        private string _loanAmountString;
        private string _loanName;
        private string _rateString;
        private double _estimatedAmount;
        private string _numberOfPaymentsString;
        /// <summary>
        /// These Prev values are copied from the loaded item and sent back in DoSave, so saving
        /// never alters them.
        /// </summary>
        private int _prevCategoryId;
        private BillFrequency _prevFrequency;
        private DateTime _prevInitialDate;
        private string _prevLoanName;

        public string Date { get; set; }

        public override string PageTitle => AppResources.LoanString;

        protected override string PageName => "LoanEdit";

        public override bool ConsiderNavBar => true;

        /// <summary>
        /// Loans of the active account, reloaded on each fresh Initialize.
        /// </summary>
        public IEnumerable<RecurringItem> Loans { get; set; }

        public bool IsDeleted
        {
            get { return _isDeleted; }
            set { SetProperty(ref _isDeleted, value); }
        }

        public IEnumerable<BillFrequency> FrequencyTypes
        {
            get { return GlobalData.FrequencyTypes; }
        }

        public DateTime InitialDate
        {
            get { return _initialDate; }
            set { SetProperty(ref _initialDate, value); }
        }

        public BillFrequency Frequency
        {
            get { return _frequency; }
            set { SetProperty(ref _frequency, value); }
        }

        [FrequencyDaysValidator(ErrorMessageResourceName = nameof(AppResources.InvalidNumberString), ErrorMessageResourceType = typeof(AppResources))]
        public string FrequencyDaysString
        {
            get { return _frequencyDaysString; }
            // Each text setter stores the value, validates it, and then raises the matching errors
            // property so the view refreshes its message. The amount, payments, rate and name
            // setters follow the same pattern.
            set { SetProperty(ref _frequencyDaysString, value); ValidateProperty(value, nameof(FrequencyDaysString)); OnPropertyChanged(nameof(FrequencyDaysErrors)); }
        }

        public string FrequencyDaysErrors
        {
            get { return GetErrorsString(nameof(FrequencyDaysString)); }
        }

        public double EstimatedAmount
        {
            get { return _estimatedAmount; }
            set { SetProperty(ref _estimatedAmount, value); }
        }

        public string Remarks
        {
            get { return _remarks; }
            set { SetProperty(ref _remarks, value); }
        }

        [AmountValidator(IsNegativeAllowed = true, ErrorMessageResourceName = nameof(AppResources.InvalidAmountString), ErrorMessageResourceType = typeof(AppResources))]
        public string LoanAmountString
        {
            get { return _loanAmountString; }
            set { SetProperty(ref _loanAmountString, value); ValidateProperty(value, nameof(LoanAmountString)); OnPropertyChanged(nameof(LoanAmountErrors)); }
        }

        public string LoanAmountErrors
        {
            get { return GetErrorsString(nameof(LoanAmountString)); }
        }

        [NumberOfPaymentsValidator(ErrorMessageResourceName = nameof(AppResources.InvalidNumPaymentsString), ErrorMessageResourceType = typeof(AppResources))]
        public string NumberOfPaymentsString
        {
            get { return _numberOfPaymentsString; }
            set { SetProperty(ref _numberOfPaymentsString, value); ValidateProperty(value, nameof(NumberOfPaymentsString)); OnPropertyChanged(nameof(NumberOfPaymentsErrors)); }
        }

        public string NumberOfPaymentsErrors
        {
            get { return GetErrorsString(nameof(NumberOfPaymentsString)); }
        }

        [RateValidator(ErrorMessageResourceName = nameof(AppResources.InvalidRateString), ErrorMessageResourceType = typeof(AppResources))]
        public string RateString
        {
            get { return _rateString; }
            set { SetProperty(ref _rateString, value); ValidateProperty(value, nameof(RateString)); OnPropertyChanged(nameof(RateErrors)); }
        }

        public string RateErrors
        {
            get { return GetErrorsString(nameof(RateString)); }
        }

        [Required(ErrorMessageResourceName = nameof(AppResources.NameEmptyString), ErrorMessageResourceType = typeof(AppResources))]
        [DuplicatedLoanValidator(ErrorMessageResourceName = nameof(AppResources.DuplicatedLoanString), ErrorMessageResourceType = typeof(AppResources))]
        public string LoanName
        {
            get { return _loanName; }
            set { SetProperty(ref _loanName, value); ValidateProperty(value, nameof(LoanName)); OnPropertyChanged(nameof(LoanNameErrors)); }
        }

        public string LoanNameErrors
        {
            get { return GetErrorsString(nameof(LoanName)); }
        }

        /// <summary>
        /// Copies an item into the bound properties. Because each text setter validates, loading
        /// also runs every validator, so a new loan with no name shows the Required error at once.
        /// </summary>
        private void SetLocalVariables(RecurringItem item)
        {
            this.Id = item.Id;
            this.IsDeleted = item.IsDeleted;
            this._deletedId = item.DeletedId;
            this.InitialDate = item.InitialDate;
            this.Frequency = item.Frequency;
            this.LoanName = item.LoanName;
            this.Remarks = item.Remarks;

            // A stored loan shows its numbers. A new one (Id 0) shows empty boxes rather than
            // zeros and resets the estimate.
            if (this.Id > 0)
            {
                this.RateString = item.Rate.ToString();
                this.LoanAmountString = item.LoanAmount.ToString();
                this.FrequencyDaysString = item.FrequencyDays.ToString();
                this.NumberOfPaymentsString = item.NumberOfPayments.ToString();
            }
            else
            {
                this.RateString = string.Empty;
                this.LoanAmountString = string.Empty;
                this.FrequencyDaysString = string.Empty;
                this.NumberOfPaymentsString = string.Empty;
                this.EstimatedAmount = 0;
            }

            this._prevCategoryId = item.PrevCategoryId;
            this._prevFrequency = item.PrevFrequency;
            this._prevInitialDate = item.PrevInitialDate;
            this._prevLoanName = item.PrevLoanName;
        }

        protected override async Task<int> DoSave()
        {
            var result = 0;

            int daysInt = 0;
            // Text that fails to parse is saved as zero; for example, an empty RateString gives a
            // rate of 0.
            int.TryParse(FrequencyDaysString, out daysInt);

            double loanAmount = 0;
            double.TryParse(LoanAmountString, out loanAmount);

            double rate = 0;
            double.TryParse(RateString, out rate);

            int numPayments = 0;
            int.TryParse(NumberOfPaymentsString, out numPayments);

            // Builds a fresh item from the fields instead of editing the loaded one. It carries
            // over the deleted and Prev values and always marks the loan unsynced.
            var loan = new RecurringItem() { RecurringType = RecurringType.Loan, AccountId = _account.Id, Id = this.Id, IsSynced = false, IsDeleted = _isDeleted, DeletedId = _deletedId, InitialDate = _initialDate, Frequency = _frequency, FrequencyDays = daysInt, Remarks = _remarks, LoanName = _loanName, LoanAmount = loanAmount, Rate = rate, NumberOfPayments = numPayments, PrevCategoryId = _prevCategoryId, PrevFrequency = _prevFrequency, PrevInitialDate = _prevInitialDate, PrevLoanName = _prevLoanName };

            // Id 0 means the loan was never stored, so it is inserted; otherwise the existing row
            // is updated. The service result is returned as is.
            if (loan.Id == 0)
            {
                result = await GlobalData.DatabaseService.AddItemAsync(loan);
            }
            else
            {
                result = await GlobalData.DatabaseService.UpdateItemAsync(loan);
            }

            return result;
        }

        public override void ClearData()
        {
            base.ClearData();

            // Keeps the current frequency and starts from today; the item's Id of 0 resets
            // this.Id, so the next save inserts a new loan.
            var loan = new RecurringItem() { InitialDate = DateTime.Today, Frequency = _frequency, EstimatedAmount = 0, Rate = 0, NumberOfPayments = 0 };
            SetLocalVariables(loan);
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // When IsBack is set, as on returning to the page, the fields keep their current
            // values instead of being reloaded.
            if (string.IsNullOrEmpty(IsBack))
            {
                _account = GlobalData.ActiveAccount;
                this.Loans = await GlobalData.DatabaseService.GetLoans(_account.Id);

                if (Id == 0)
                {
                    RecurringItem newLoan = new RecurringItem() { Frequency = BillFrequency.Monthly, AccountId = _account.Id };
                    // A Date query value is used only if it parses; with no Date, the loan starts
                    // today.
                    if (!string.IsNullOrEmpty(this.Date))
                    {
                        if (DateTime.TryParse(Date, out DateTime initialDateTime))
                        {
                            newLoan.InitialDate = initialDateTime;
                        }
                    }
                    else
                    {
                        newLoan.InitialDate = DateTime.Today;
                    }

                    SetLocalVariables(newLoan);
                }
                else
                {
                    var item = await GlobalData.DatabaseService.GetItemAsync(Id, ItemType.Recurring) as RecurringItem;
                    SetLocalVariables(item);
                }

                // Run explicitly because the PropertyChanged handler is not attached yet while the
                // fields load, which also avoids recomputing once per assignment.
                await UpdateEstimatedAmount();
            }

            // Attached on every Initialize, including returns, so each call must be matched by
            // Finalize or the handler would run twice.
            this.PropertyChanged += LoanEditionViewModel_PropertyChanged;
        }

        public override async Task Finalize()
        {
            await base.Finalize();

            this.PropertyChanged -= LoanEditionViewModel_PropertyChanged;
        }

        /// <summary>
        /// async void because it is an event handler, so the code that raised the change does not
        /// wait for the estimate update.
        /// </summary>
        private async void LoanEditionViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Frequency))
            {
                // Frequency changes whether the days text is needed, so its validation is re-run
                // and its message refreshed.
                ValidateProperty(FrequencyDaysString, nameof(FrequencyDaysString));
                OnPropertyChanged(nameof(FrequencyDaysErrors));
            }

            if (e.PropertyName == nameof(LoanAmountString) || e.PropertyName == nameof(RateString) || e.PropertyName == nameof(NumberOfPaymentsString) || e.PropertyName == nameof(Frequency) || e.PropertyName == nameof(FrequencyDaysString))
            {
                await UpdateEstimatedAmount();
            }
        }

        /// <summary>
        /// Computes the estimate only when every needed input parses, and the days text is required
        /// only for a Custom frequency. Because the checks short-circuit, numPayments stays 0
        /// whenever the amount, days or rate fail, so the numPayments &gt; 0 test also means
        /// recurring was filled in. For example, amount 1000, Monthly, rate 5 and 12 payments lead
        /// to a calculation, while 0 payments or an unparsable rate leave EstimatedAmount
        /// unchanged.
        /// </summary>
        private async Task UpdateEstimatedAmount()
        {
            var recurring = new RecurringItem();
            int days = 0;
            int numPayments = 0;

            if (double.TryParse(LoanAmountString, out double loanAmount))
            {
                if (Frequency != BillFrequency.Custom || int.TryParse(FrequencyDaysString, out days))
                {
                    if (double.TryParse(RateString, out double rate) && int.TryParse(NumberOfPaymentsString, out numPayments))
                    {
                        recurring.LoanAmount = loanAmount;
                        recurring.Frequency = Frequency;
                        recurring.FrequencyDays = days;
                        recurring.Rate = rate;
                        recurring.NumberOfPayments = numPayments;
                        recurring.RecurringType = RecurringType.Loan;
                    }
                }
            }

            var amortization = 0d;
            if (numPayments > 0)
            {
                // Only a stored loan can have recorded amortization; a new loan passes 0.
                if (Id > 0)
                {
                    amortization = await GlobalData.DatabaseService.GetLoanTotalAmortization(Id);
                }
                this.EstimatedAmount = await LoansHelper.CalculateLoanAmountAsync(recurring, amortization);
            }
        }
    }
}
