/*
 * Holds the bindable display state for one account, with its balances and status flags. Every
 * property except Id and ItemType stores into a private field via SetProperty, raising
 * PropertyChanged only when the value differs. The class does no calculation: CurrentBalance,
 * ForecastBalance, AvailableBalance and CreditLimit are stored exactly as assigned, so whatever
 * fills this object must keep them consistent.
 */
using Obleza.Contracts.Enums;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.ObjectModel;
using Obleza.Contracts.Interfaces;

namespace Obleza.ViewModels.DataDisplay
{
    public class AccountItemViewModel : ObservableObject, IItemDisplayBase
    {
        private bool _isSynced;

        private string _name;

        private ImageSource _image;

        private AccountType _accountType;

        private double _creditLimit;

        private double _currentBalance;

        private double _forecastBalance;

        private double _availableBalance;

        private bool _isBalanceNotSynced;

        private bool _isAnyNotEnough;

        private bool _isAnyOverdue;

        private bool _isDefault;

        private bool _reconcile;

        /// <summary>
        /// Id is a plain auto-property, so changing it after binding does not notify the view.
        /// </summary>
        public int Id { get; set; }

        public ItemType ItemType => ItemType.Account;

        /// <summary>
        /// IsDefault and Reconcile are plain notifying flags, and no rule here ties them together.
        /// </summary>
        public bool IsDefault
        {
            get => _isDefault;
            set => SetProperty(ref _isDefault, value);
        }

        public bool Reconcile
        {
            get => _reconcile;
            set => SetProperty(ref _reconcile, value);
        }

        public bool IsSynced
        {
            get => _isSynced;
            set => SetProperty(ref _isSynced, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public ImageSource Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        public AccountType AccountType
        {
            get => _accountType;
            set => SetProperty(ref _accountType, value);
        }

        /// <summary>
        /// The balance-related values are independent doubles: setting CreditLimit does not
        /// recompute AvailableBalance, nor the reverse.
        /// </summary>
        public double CreditLimit
        {
            get => _creditLimit;
            set => SetProperty(ref _creditLimit, value);
        }

        public double CurrentBalance
        {
            get => _currentBalance;
            set => SetProperty(ref _currentBalance, value);
        }

        public double ForecastBalance
        {
            get => _forecastBalance;
            set => SetProperty(ref _forecastBalance, value);
        }

        public double AvailableBalance
        {
            get => _availableBalance;
            set => SetProperty(ref _availableBalance, value);
        }

        /// <summary>
        /// IsBalanceNotSynced, IsAnyNotEnough and IsAnyOverdue are separate from IsSynced, and
        /// nothing here derives one from another or from the balances.
        /// </summary>
        public bool IsBalanceNotSynced
        {
            get => _isBalanceNotSynced;
            set => SetProperty(ref _isBalanceNotSynced, value);
        }

        public bool IsAnyNotEnough
        {
            get => _isAnyNotEnough;
            set => SetProperty(ref _isAnyNotEnough, value);
        }

        public bool IsAnyOverdue
        {
            get => _isAnyOverdue;
            set => SetProperty(ref _isAnyOverdue, value);
        }
    }
}
