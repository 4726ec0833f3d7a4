/*
 * Holds one transaction row as a bindable view model: amount, date, category display data,
 * transfer destination, loan link and reconciliation flags. Stored properties notify through
 * SetProperty. IsRemarksEmpty, IsLoan and the two grouping keys are instead computed on each read
 * and raise no notification. IDCategoryGroup and IDSubCategoryGroup give each transaction a
 * two-level key, built from its category or, when it has none, from its recurring link.
 */
using Obleza.Contracts;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using System;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.DataDisplay
{
    public class TransactionItemViewModel : ObservableObject, IItemDisplayBase, IDateItem
    {
        private bool _isSynced;
        private bool _isDeleted;
        private DateTime _date;
        private int? _categoryId;
        private ImageSource _categoryImage;
        private string _categoryName;
        private string _parentCategoryName;
        private int? _parentCategoryId;
        private TransactionType _transactionType;
        private int? _destinationAccountId;
        private int? _recurringId;
        private bool _isAmortization;
        private double _amount;
        private double _currentAccountBalance;
        private string _remarks;
        private bool _isReconciled;
        private string _loanName;
        private string _destinationAccountName;
        private bool _isDateSelected;        
        private bool _isFuture;
        private bool _isIncomeTransfer;
        private bool _isDuplicated;

        /// <summary>
        /// IsAssignedToRecurring, Id and AccountId are plain auto-properties, so bindings are not
        /// told when they change.
        /// </summary>
        public bool IsAssignedToRecurring { get; set; }
        public int Id { get; set; }
        public ItemType ItemType { get => ItemType.Transaction; }
        public int? AccountId { get; set; }
        public bool IsDuplicated { get => _isDuplicated; set => SetProperty(ref _isDuplicated, value); }
        public bool IsIncomeTransfer { get => _isIncomeTransfer; set => SetProperty(ref _isIncomeTransfer, value); }
        public bool IsSynced { get => _isSynced; set => SetProperty(ref _isSynced, value); }
        public int? CategoryId { get => _categoryId; set => SetProperty(ref _categoryId, value); }
        public bool IsDeleted { get => _isDeleted; set => SetProperty(ref _isDeleted, value); }
        public string Remarks { get => _remarks; set => SetProperty(ref _remarks, value); }
        /// <summary>
        /// Read directly from _remarks with no notification of its own. Setting Remarks therefore
        /// does not by itself refresh a binding to this flag.
        /// </summary>
        public bool IsRemarksEmpty { get => string.IsNullOrEmpty(_remarks); }
        public bool IsAmortization { get => _isAmortization; set => SetProperty(ref _isAmortization, value); }
        public double Amount { get => _amount; set => SetProperty(ref _amount, value); }
        public DateTime Date { get => _date; set => SetProperty(ref _date, value); }
        public bool IsDateSelected { get => _isDateSelected; set => SetProperty(ref _isDateSelected, value); }
        public string ParentCategoryName { get => _parentCategoryName; set => SetProperty(ref _parentCategoryName, value); }        
        public int? ParentCategoryId { get => _parentCategoryId; set => SetProperty(ref _parentCategoryId, value); }        
        public string CategoryName { get => _categoryName; set => SetProperty(ref _categoryName, value); }
        public ImageSource CategoryImage { get => _categoryImage; set => SetProperty(ref _categoryImage, value); }
        public TransactionType TransactionType { get => _transactionType; set => SetProperty(ref _transactionType, value); }        
        public double CurrentAccountBalance { get => _currentAccountBalance; set => SetProperty(ref _currentAccountBalance, value); }        
        public int? DestinationAccountId { get => _destinationAccountId; set => SetProperty(ref _destinationAccountId, value); }        
        public string DestinationAccountName { get => _destinationAccountName; set => SetProperty(ref _destinationAccountName, value); }       
        public bool IsFuture { get => _isFuture; set => SetProperty(ref _isFuture, value); }

        /// <summary>
        /// Top-level grouping key. A categorised transaction groups under its parent category, or
        /// under its own category when it has no parent. For example, CategoryId 7 with
        /// ParentCategoryId 3 gives 3, and CategoryId 7 with no parent gives 7. Without a category,
        /// a transaction with a RecurringId falls into the single Constants.LoanGroupID group, and
        /// anything else gets 0.
        /// </summary>
        public int IDCategoryGroup
        {
            get
            {
                int id = 0;
                if (CategoryId != null)
                {
                    id = ParentCategoryId != null ? ParentCategoryId.Value : CategoryId.Value;
                }
                else if(RecurringId != null)
                {
                    id = Constants.LoanGroupID;
                }
                return id;
            }
        }

        /// <summary>
        /// Second-level key: the category id when set, otherwise the negated recurring id. For
        /// example, RecurringId 5 gives -5, which sits on the opposite sign from positive category
        /// ids. With neither set the key is 0. Neither key notifies when CategoryId,
        /// ParentCategoryId or RecurringId change.
        /// </summary>
        public int IDSubCategoryGroup
        {
            get
            {
                int id = 0;
                if (CategoryId != null)
                {
                    id = CategoryId.Value;
                }
                else if (RecurringId != null)
                {
                    id = -1 * RecurringId.Value;
                }
                return id;
            }
        }

        public int? RecurringId { get => _recurringId; set => SetProperty(ref _recurringId, value); }
        public string LoanName { get => _loanName; set => SetProperty(ref _loanName, value); }
        /// <summary>
        /// True for the Loan and LoanAmortization types only. It is read from the backing field and
        /// raises no notification when TransactionType changes.
        /// </summary>
        public bool IsLoan { get => _transactionType == TransactionType.Loan || _transactionType == TransactionType.LoanAmortization; }
    }
}
