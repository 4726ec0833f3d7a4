/*
 * Holds one recurring entry as a bindable view model: its schedule (InitialDate, Frequency,
 * FrequencyDays, NumberOfPayments), category display data, loan figures and payment progress. Most
 * properties store a backing field and notify through SetProperty. IsRecurring,
 * IsReminderCompleted and IsCompleted are instead worked out on each read and raise no
 * notification of their own. IsReminderCompleted relies on the private GetReminderEndDate, which
 * projects the schedule end from the schedule fields.
 */
using Obleza.Contracts;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using System;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.DataDisplay
{
    public class RecurringItemViewModel : ObservableObject, IItemDisplayBase, IDateItem
    {
        private bool _isSynced;
        private bool _isDeleted;
        private DateTime _initialDate;
        private int? _numberOfPayments;
        private int? _categoryId;
        private BillFrequency _frequency;
        private bool _isActive;
        private double _estimatedAmount;
        private int? _frequencyDays;
        private string _remarks;
        private RecurringType _recurringType;
        private double _rate;
        private double _loanAmount;
        private string _loanName;
        private ImageSource _categoryImage;
        private string _categoryName;
        private string _parentCategoryName;
        private TransactionType _transactionType;
        private DateTime _date;
        private double _paidAmount;
        private double _lastPaidAmount;
        private double _loanPendingAmount;
        private double _progress;
        private string _progressText;
        private bool _isOverdue;
        private bool _isEnoughBalance;
        private bool _isPaid;
        private int _paymentsDone;
        private bool _isRemarksEmpty;
        private double _dayBalance;

        public int Id { get; set; }
        public ItemType ItemType { get => ItemType.Recurring; }
        public int? AccountId { get; set; }        
        public double DayBalance { get => _dayBalance; set => SetProperty(ref _dayBalance, value); }        
        public bool IsSynced { get => _isSynced; set => SetProperty(ref _isSynced, value); }
        public int? CategoryId { get => _categoryId; set => SetProperty(ref _categoryId, value); }
        public bool IsDeleted { get => _isDeleted; set => SetProperty(ref _isDeleted, value); }
        public bool IsActive { get => _isActive; set => SetProperty(ref _isActive, value); }
        public DateTime InitialDate { get => _initialDate; set => SetProperty(ref _initialDate, value); }
        public int? NumberOfPayments { get => _numberOfPayments; set => SetProperty(ref _numberOfPayments, value); }      
        public BillFrequency Frequency { get => _frequency; set => SetProperty(ref _frequency, value); }
        public double EstimatedAmount { get => _estimatedAmount; set => SetProperty(ref _estimatedAmount, value); }
        public int? FrequencyDays { get => _frequencyDays; set => SetProperty(ref _frequencyDays, value); }
        /// <summary>
        /// Setting Remarks also recomputes IsRemarksEmpty, so views bound to either property
        /// receive a notification. Null and "" both count as empty.
        /// </summary>
        public string Remarks { get { return _remarks; } set { SetProperty(ref _remarks, value); IsRemarksEmpty = string.IsNullOrEmpty(_remarks); } }
        public bool IsRemarksEmpty { get => _isRemarksEmpty; set => SetProperty(ref _isRemarksEmpty, value); }
        public string ParentCategoryName { get => _parentCategoryName; set => SetProperty(ref _parentCategoryName, value); }
        public string CategoryName { get => _categoryName; set => SetProperty(ref _categoryName, value); }
        public ImageSource CategoryImage { get => _categoryImage; set => SetProperty(ref _categoryImage, value); }
        public TransactionType TransactionType { get => _transactionType; set => SetProperty(ref _transactionType, value); }
        public RecurringType RecurringType { get => _recurringType; set => SetProperty(ref _recurringType, value); }
        public double Rate { get => _rate; set => SetProperty(ref _rate, value); }
        public double LoanAmount { get => _loanAmount; set => SetProperty(ref _loanAmount, value); }
        public string LoanName { get => _loanName; set => SetProperty(ref _loanName, value); }

        public DateTime Date { get => _date; set => SetProperty(ref _date, value); }
        public double PaidAmount { get => _paidAmount; set => SetProperty(ref _paidAmount, value); }
        public int PaymentsDone { get => _paymentsDone; set => SetProperty(ref _paymentsDone, value); }        
        public double LastPaidAmount { get => _lastPaidAmount; set => SetProperty(ref _lastPaidAmount, value); }
        public double LoanPendingAmount { get => _loanPendingAmount; set => SetProperty(ref _loanPendingAmount, value); }
        public double Progress { get => _progress; set => SetProperty(ref _progress, value); }
        public string ProgressText { get => _progressText; set => SetProperty(ref _progressText, value); }
        /// <summary>
        /// Read from the backing field each time and true only when RecurringType is Reminder.
        /// Changing RecurringType raises no notification for this property.
        /// </summary>
        public bool IsRecurring { get => _recurringType == RecurringType.Reminder; }
        public bool IsOverdue { get => _isOverdue; set => SetProperty(ref _isOverdue, value); }
        public bool IsEnoughBalance { get => _isEnoughBalance; set => SetProperty(ref _isEnoughBalance, value); }
        public bool IsPaid { get => _isPaid; set => SetProperty(ref _isPaid, value); }

        /// <summary>
        /// Shoud be true when the reminder end date is Yesterday or Earlier
        /// </summary>
        public bool IsReminderCompleted
        {
            get
            {
                // Starting at MaxValue means an item that is not a Reminder, or has no positive
                // NumberOfPayments, never compares as earlier than today. Such an item is
                // therefore never reported as completed.
                DateTime endDate = DateTime.MaxValue;
                if (RecurringType == RecurringType.Reminder)
                {
                    if (NumberOfPayments != null && NumberOfPayments > 0)
                    {
                        endDate = GetReminderEndDate(InitialDate, Frequency, FrequencyDays, NumberOfPayments.Value);
                    }
                }

                // The comparison is strict against midnight today, so an end date falling on today
                // still returns false.
                return endDate < DateTime.Today;
            }
        }

        /// <summary>
        /// When NumberOfPayments is null, the lifted comparison already yields false, so open-ended
        /// items never count as completed. For example, 12 done of 12 gives true and 11 of 12 gives
        /// false.
        /// </summary>
        public bool IsCompleted { get => PaymentsDone >= NumberOfPayments && NumberOfPayments != null; }

        /// <summary>
        /// Projects the end as InitialDate plus NumberOfPayments whole periods, which is one period
        /// past the date of the last payment. Weekly with 4 payments adds 28 days, and quarterly
        /// with 4 adds 12 months. A large count can push the result past DateTime.MaxValue, and
        /// then AddDays or AddMonths throws ArgumentOutOfRangeException.
        /// </summary>
        private DateTime GetReminderEndDate(DateTime initialDate, BillFrequency frequency, int? frequencyDays, int numberOfPayments)
        {
            DateTime endDate = DateTime.MinValue;
            if (frequency == BillFrequency.Weekly || frequency == BillFrequency.Fortnightly || frequency == BillFrequency.Custom)
            {
                int daysToAdd;
                if (frequency == BillFrequency.Custom)
                {
                    // Custom requires FrequencyDays to be set, because .Value on a null int?
                    // throws InvalidOperationException. FrequencyDays is the day step between
                    // payments.
                    daysToAdd = frequencyDays.Value;
                }
                else
                {
                    daysToAdd = frequency == BillFrequency.Weekly ? 7 : 14;
                }
                endDate = initialDate.AddDays(daysToAdd * numberOfPayments);
            }
            else
            {
                // Any frequency not matched below keeps 0, so its end date equals InitialDate.
                int monthsToAdd = 0;
                if (frequency == BillFrequency.Monthly)
                    monthsToAdd = 1;
                else if (frequency == BillFrequency.Bimonthly)
                    monthsToAdd = 2;
                else if (frequency == BillFrequency.Quarterly)
                    monthsToAdd = 3;
                else if (frequency == BillFrequency.Semiannual)
                    monthsToAdd = 6;
                else if (frequency == BillFrequency.Annual)
                    monthsToAdd = 12;

                // AddMonths clamps to the last day of a shorter month. For example, a monthly
                // schedule starting on the 31st with one payment ends on the final day of the next
                // month if that month is shorter.
                endDate = initialDate.AddMonths(monthsToAdd * numberOfPayments);
            }

            return endDate;
        }
    }
}
