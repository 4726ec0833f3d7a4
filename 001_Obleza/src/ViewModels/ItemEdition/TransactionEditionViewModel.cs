/*
 * Edits an existing transaction or creates a new one, using the query properties that Shell
 * navigation fills. The first Initialize loads accounts, loans and the stored item and derives the
 * account and type. Later calls only apply the category or account ids found in the query
 * properties. The transaction type decides which of Category, DestinationAccount and Recurring are
 * used, and the Account and TransactionType setters clear any choice that no longer fits. For that
 * reason, Account and TransactionType must be set before Category or Recurring. DoSave writes only
 * the links of the current type and nulls the rest.
 */
using Obleza.Contracts.Enums;
using Obleza.Converters;
using Obleza.Helpers;
using Obleza.Helpers.ModelHelpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.Validation;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.ItemEdition
{
    [QueryProperty(nameof(SelectedDate), nameof(SelectedDate))]
    [QueryProperty(nameof(RecurringId), nameof(RecurringId))]
    [QueryProperty(nameof(Amount), nameof(Amount))]
    [QueryProperty(nameof(SelectedCategoryId), nameof(SelectedCategoryId))]
    [QueryProperty(nameof(SelectedAccountId), nameof(SelectedAccountId))]
    [QueryProperty(nameof(IsDestinationAccount), nameof(IsDestinationAccount))]
    public class TransactionEditionViewModel : ItemEditionViewModel
    {
        private TransactionItem _transaction;
        private bool _isLoaded;
        private DateTime _date;
        private TransactionType _transactionType;
        private AccountItemViewModel _account;
        private AccountItemViewModel _destinationAccount;
        private CategoryItemViewModel _category;
        private RecurringItemViewModel _recurring;
        private IEnumerable<AccountItemViewModel> _accounts;
        private IEnumerable<RecurringItemViewModel> _allLoans;
        private string _amountString;
        private string _remarks;
        private bool _showAccountSelector;
        private bool _showDestinationAccountSelector;
        private bool _showTransactionTypeSelector;

        /// <summary>
        /// Raw query strings written by Shell navigation. They are parsed only in LoadData and
        /// ApplySelections, where a value that does not parse falls back to a default or is
        /// skipped.
        /// </summary>
        public string SelectedDate { get; set; }
        public string RecurringId { get; set; }
        public string Amount { get; set; }
        public string SelectedCategoryId { get; set; }
        public string SelectedAccountId { get; set; }
        public string IsDestinationAccount { get; set; }

        /// <summary>
        /// The title is the text that the enum converter gives for the current TransactionType in
        /// the current culture.
        /// </summary>
        public override string PageTitle => (string)new EnumConverter().Convert(TransactionType, typeof(string), null, CultureInfo.CurrentCulture);

        protected override string PageName => "TransactionEdit";

        public override bool ConsiderNavBar => true;

        public IEnumerable<TransactionType> TransactionTypes => GlobalData.TransactionTypes;

        public TransactionType TransactionType
        {
            get => _transactionType;
            set
            {
                // SetProperty runs first, so IsTransaction below already reads the new type.
                SetProperty(ref _transactionType, value);
                // A category of the other kind no longer fits an income or an expense.
                if (IsTransaction && Category != null && Category.TransactionType != value)
                {
                    Category = null;
                }
                ValidateSelections();
                // The derived flags and Title are computed from TransactionType and have no
                // setters of their own, so their change notices are raised here by hand.
                OnPropertyChanged(nameof(IsTransaction));
                OnPropertyChanged(nameof(IsTransfer));
                OnPropertyChanged(nameof(IsLoan));
                OnPropertyChanged(nameof(Title));
            }
        }

        public bool IsTransaction => TransactionType == TransactionType.Income || TransactionType == TransactionType.Expense;
        public bool IsTransfer => TransactionType == TransactionType.Transfer;
        public bool IsLoan => TransactionType == TransactionType.Loan || TransactionType == TransactionType.LoanAmortization;

        public DateTime Date
        {
            get => _date;
            set => SetProperty(ref _date, value);
        }

        public IEnumerable<AccountItemViewModel> Accounts
        {
            get => _accounts;
            set
            {
                SetProperty(ref _accounts, value);
                // DestinationAccounts is computed from Accounts, so replacing the list must
                // refresh it too.
                OnPropertyChanged(nameof(DestinationAccounts));
            }
        }

        /// <summary>
        /// Leaves out the source account so a transfer cannot go from and to the same account. With
        /// no Account selected, every account is listed; before Accounts is loaded the result is
        /// null.
        /// </summary>
        public IEnumerable<AccountItemViewModel> DestinationAccounts => Accounts?.Where(a => a.Id != Account?.Id);

        /// <summary>
        /// Only the loans of the selected account. _allLoans is filled in LoadData, so this is null
        /// before then.
        /// </summary>
        public IEnumerable<RecurringItemViewModel> Loans => _allLoans?.Where(l => l.AccountId == Account?.Id);

        [Required(ErrorMessageResourceName = nameof(AppResources.SelectAccountString), ErrorMessageResourceType = typeof(AppResources))]
        public AccountItemViewModel Account
        {
            get => _account;
            set
            {
                // SetProperty returns true only on a real change, so the clean-up runs only then,
                // while the validation below runs on every assignment.
                if (SetProperty(ref _account, value))
                {
                    // Categories, loans and the other side of a transfer belong to one account.
                    if (Category != null && Category.AccountId != value?.Id)
                    {
                        Category = null;
                    }
                    if (Recurring != null && Recurring.AccountId != value?.Id)
                    {
                        Recurring = null;
                    }
                    if (DestinationAccount != null && DestinationAccount.Id == value?.Id)
                    {
                        DestinationAccount = null;
                    }
                    OnPropertyChanged(nameof(DestinationAccounts));
                    OnPropertyChanged(nameof(Loans));
                }
                ValidateProperty(value, nameof(Account));
            }
        }

        public string AccountErrors => GetErrorsString(nameof(Account));

        [SelectedDestinationAccountValidator(ErrorMessageResourceName = nameof(AppResources.SelectAccountString), ErrorMessageResourceType = typeof(AppResources))]
        public AccountItemViewModel DestinationAccount
        {
            get => _destinationAccount;
            set
            {
                SetProperty(ref _destinationAccount, value);
                ValidateProperty(value, nameof(DestinationAccount));
            }
        }

        public string DestinationAccountErrors => GetErrorsString(nameof(DestinationAccount));

        [SelectedTransactionCategoryValidator(ErrorMessageResourceName = nameof(AppResources.MustSelectCategoryString), ErrorMessageResourceType = typeof(AppResources))]
        public CategoryItemViewModel Category
        {
            get => _category;
            set
            {
                SetProperty(ref _category, value);
                ValidateProperty(value, nameof(Category));
            }
        }

        public string CategoryErrors => GetErrorsString(nameof(Category));

        [SelectedLoanValidator(ErrorMessageResourceName = nameof(AppResources.RequiredFieldString), ErrorMessageResourceType = typeof(AppResources))]
        public RecurringItemViewModel Recurring
        {
            get => _recurring;
            set
            {
                SetProperty(ref _recurring, value);
                ValidateProperty(value, nameof(Recurring));
            }
        }

        public string RecurringErrors => GetErrorsString(nameof(Recurring));

        [AmountValidator(ErrorMessageResourceName = nameof(AppResources.InvalidAmountString), ErrorMessageResourceType = typeof(AppResources))]
        public string AmountString
        {
            get => _amountString;
            set
            {
                // AmountErrors is raised after ValidateProperty because it reads the error list
                // that the call just updated.
                SetProperty(ref _amountString, value);
                ValidateProperty(value, nameof(AmountString));
                OnPropertyChanged(nameof(AmountErrors));
            }
        }

        public string AmountErrors => GetErrorsString(nameof(AmountString));

        public string Remarks
        {
            get => _remarks;
            set => SetProperty(ref _remarks, value);
        }

        public bool ShowAccountSelector
        {
            get => _showAccountSelector;
            set => SetProperty(ref _showAccountSelector, value);
        }

        public bool ShowDestinationAccountSelector
        {
            get => _showDestinationAccountSelector;
            set => SetProperty(ref _showDestinationAccountSelector, value);
        }

        public bool ShowTransactionTypeSelector
        {
            get => _showTransactionTypeSelector;
            set => SetProperty(ref _showTransactionTypeSelector, value);
        }

        private ICommand _selectTransactionTypeCommand;
        private ICommand _setSelectedTransactionTypeCommand;
        private ICommand _selectAccountCommand;
        private ICommand _setSelectedAccountCommand;
        private ICommand _closeSelectAccountCommand;
        private ICommand _selectDestinationAccountCommand;
        private ICommand _setSelectedDestinationAccountCommand;
        private ICommand _addAccountCommand;
        private ICommand _selectCategoryCommand;
        private ICommand _addCategoryCommand;
        private ICommand _setSelectedLoanCommand;

        /// <summary>
        /// Each command is built on first access and cached in its field. The selector commands all
        /// go through SetSelector, so opening one selector closes the others and picking a value
        /// closes all of them.
        /// </summary>
        public ICommand SelectTransactionTypeCommand => _selectTransactionTypeCommand ??= new AsyncCommand(() => SetSelector(() => ShowTransactionTypeSelector = true));
        public ICommand SetSelectedTransactionTypeCommand => _setSelectedTransactionTypeCommand ??= new AsyncCommand<TransactionType>(t => SetSelector(() => TransactionType = t));
        public ICommand SelectAccountCommand => _selectAccountCommand ??= new AsyncCommand(() => SetSelector(() => ShowAccountSelector = true));
        public ICommand SetSelectedAccountCommand => _setSelectedAccountCommand ??= new AsyncCommand<AccountItemViewModel>(a => SetSelector(() => Account = a));
        /// <summary>
        /// Passing null only closes the selectors.
        /// </summary>
        public ICommand CloseSelectAccountCommand => _closeSelectAccountCommand ??= new AsyncCommand(() => SetSelector(null));
        public ICommand SelectDestinationAccountCommand => _selectDestinationAccountCommand ??= new AsyncCommand(() => SetSelector(() => ShowDestinationAccountSelector = true));
        public ICommand SetSelectedDestinationAccountCommand => _setSelectedDestinationAccountCommand ??= new AsyncCommand<AccountItemViewModel>(a => SetSelector(() => DestinationAccount = a));
        public ICommand SetSelectedLoanCommand => _setSelectedLoanCommand ??= new AsyncCommand<RecurringItemViewModel>(l => SetSelector(() => Recurring = l));
        public ICommand AddAccountCommand => _addAccountCommand ??= new AsyncCommand(DoAddAccount);
        public ICommand SelectCategoryCommand => _selectCategoryCommand ??= new AsyncCommand(() => GoToCategoryPage("CategorySelectionPage"));
        public ICommand AddCategoryCommand => _addCategoryCommand ??= new AsyncCommand(() => GoToCategoryPage("CategoryEditionPage"));

        /// <summary>
        /// Closes every selector, then applies the choice; a selector is opened by the choice itself.
        /// </summary>
        private Task SetSelector(Action choice)
        {
            ShowAccountSelector = false;
            ShowDestinationAccountSelector = false;
            ShowTransactionTypeSelector = false;
            choice?.Invoke();
            return Task.CompletedTask;
        }

        private async Task DoAddAccount()
        {
            var route = "AccountEditionPage";
            // The flag must be read before SetSelector below clears it. ApplySelections puts a
            // returned account into DestinationAccount whenever the IsDestinationAccount query
            // value is non-empty.
            if (ShowDestinationAccountSelector)
            {
                route += "?IsDestinationAccount=true";
            }
            await SetSelector(null);
            await Shell.Current.GoToAsync(route);
        }

        private async Task GoToCategoryPage(string page)
        {
            // The category page receives the type as its integer value plus the account id. With
            // no Account, the SelectedAccountId value is empty.
            await Shell.Current.GoToAsync($"{page}?SelectedTransactionType={(int)TransactionType}&SelectedAccountId={Account?.Id}");
        }

        /// <summary>
        /// Only the first call loads from the database. Every later call only applies the query
        /// selections, so choices already made on the page are kept rather than reloaded.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            if (!_isLoaded)
            {
                _isLoaded = true;
                await LoadData();
            }
            else
            {
                await ApplySelections();
            }
        }

        private async Task LoadData()
        {
            await LoadAccounts();
            // Only loans not marked deleted are loaded. The full list is kept in _allLoans, sorted
            // by loan name, and narrowed per account by Loans.
            var loans = await GlobalData.DatabaseService.DB.Table<RecurringItem>()
                .Where(r => r.IsDeleted == false && r.RecurringType == RecurringType.Loan).ToListAsync();
            _allLoans = (await RecurringsHelper.GetLoanViewModels(loans)).OrderBy(l => l.LoanName).ToList();

            var account = GlobalData.ActiveAccount;
            var transactionType = TransactionType.Expense;
            // Only a positive Id loads an item. An item that is not a TransactionItem also leaves
            // _transaction null, and the page then behaves as for a new transaction.
            _transaction = Id > 0 ? await GlobalData.DatabaseService.GetItemAsync(Id, ItemType.Transaction) as TransactionItem : null;

            // The kind of a stored transaction is inferred from its links, checked in order:
            // category, then transfer accounts, then loan. With none of these, no account or type
            // is set here.
            if (_transaction != null)
            {
                Date = _transaction.Date;
                // Formatted with the current culture, which matches the double.TryParse in DoSave.
                AmountString = _transaction.Amount.ToString();
                Remarks = _transaction.Remarks;

                if (_transaction.CategoryId != null)
                {
                    var category = await GetCategory(_transaction.CategoryId.Value);
                    // A category that fails to load keeps the default Expense and the active
                    // account.
                    transactionType = category?.TransactionType ?? transactionType;
                    account = Accounts.FirstOrDefault(a => a.Id == category?.AccountId) ?? account;
                    // SetSelection must come before Category, because the Account and
                    // TransactionType setters clear a category that does not match the account or
                    // type they are given.
                    SetSelection(account, transactionType);
                    Category = category;
                }
                else if (_transaction.SourceAccountId != null || _transaction.DestinationAccountId != null)
                {
                    // A transfer takes its source as Account. A source missing from the list
                    // leaves Account null instead of falling back to the active account.
                    SetSelection(Accounts.FirstOrDefault(a => a.Id == _transaction.SourceAccountId), TransactionType.Transfer);
                    DestinationAccount = Accounts.FirstOrDefault(a => a.Id == _transaction.DestinationAccountId);
                }
                else if (_transaction.RecurringId != null)
                {
                    var loan = _allLoans.FirstOrDefault(l => l.Id == _transaction.RecurringId);
                    // The loan's account is used when it is in the list, otherwise the active
                    // account. IsAmortization chooses between the two loan types.
                    SetSelection(Accounts.FirstOrDefault(a => a.Id == loan?.AccountId) ?? account,
                        _transaction.IsAmortization ? TransactionType.LoanAmortization : TransactionType.Loan);
                    Recurring = loan;
                }
            }
            else
            {
                // For a new transaction, the date and amount come from the query, falling back to
                // today and an empty amount.
                Date = DateTime.TryParse(SelectedDate, out DateTime date) ? date : DateTime.Today;
                // Parsing and then formatting normalizes the text; for example, '12.50' becomes
                // '12.5' in a culture that uses '.' as its decimal separator.
                AmountString = double.TryParse(Amount, out double amount) ? amount.ToString() : string.Empty;

                // If RecurringId does not parse or does not load a RecurringItem, the default
                // selection below is used. A recurring item that is neither a loan nor has a
                // category gets no selection at all.
                if (int.TryParse(RecurringId, out int recurringId)
                    && await GlobalData.DatabaseService.GetItemAsync(recurringId, ItemType.Recurring) is RecurringItem recurring)
                {
                    // A loan is paid through the loan itself; a reminder through its category.
                    if (recurring.RecurringType == RecurringType.Loan)
                    {
                        SetSelection(Accounts.FirstOrDefault(a => a.Id == recurring.AccountId) ?? account, TransactionType.Loan);
                        // The loan is taken from _allLoans so that it is the same object the Loans
                        // list shows.
                        Recurring = _allLoans.FirstOrDefault(l => l.Id == recurring.Id);
                    }
                    else if (recurring.CategoryId != null)
                    {
                        var category = await GetCategory(recurring.CategoryId.Value);
                        SetSelection(Accounts.FirstOrDefault(a => a.Id == category?.AccountId) ?? account,
                            category?.TransactionType ?? transactionType);
                        Category = category;
                    }
                }
                else
                {
                    SetSelection(account, transactionType);
                }
            }

            // Validation is repeated once every selection is in place, because each setter above
            // validated while the other fields were still being assigned.
            ValidateSelections();
            ValidateProperty(AmountString, nameof(AmountString));
            OnPropertyChanged(nameof(AmountErrors));
        }

        /// <summary>
        /// The given account is swapped for the instance with the same Id in Accounts, so the
        /// selection is an element of the list the picker shows; an Id not in the list gives null.
        /// Account is set before the type, and callers assign Category or Recurring only
        /// afterwards.
        /// </summary>
        private void SetSelection(AccountItemViewModel account, TransactionType transactionType)
        {
            Account = account == null ? null : Accounts.FirstOrDefault(a => a.Id == account.Id);
            TransactionType = transactionType;
        }

        private async Task LoadAccounts()
        {
            // Sorted by name. Assigning through the Accounts setter also refreshes
            // DestinationAccounts.
            var accounts = await GlobalData.DatabaseService.GetAccounts(false);
            Accounts = accounts.OrderBy(a => a.Name).Select(AccountsHelper.GetAccountViewModel).ToList();
        }

        /// <summary>
        /// Applies what a picker or an add page handed back through the query.
        /// </summary>
        private async Task ApplySelections()
        {
            // Each query value is cleared once it has been used, so a later Initialize does not
            // apply it again.
            if (int.TryParse(SelectedCategoryId, out int categoryId))
            {
                SelectedCategoryId = null;
                var category = await GetCategory(categoryId);
                if (category != null)
                {
                    // The account follows the category's account, keeping the current one if that
                    // account is not in the list. The type changes only while it is income or
                    // expense, so a transfer or loan keeps its type. Category is assigned last so
                    // that neither setter clears it.
                    Account = Accounts.FirstOrDefault(a => a.Id == category.AccountId) ?? Account;
                    if (IsTransaction)
                    {
                        TransactionType = category.TransactionType;
                    }
                    Category = category;
                }
            }

            if (int.TryParse(SelectedAccountId, out int accountId))
            {
                SelectedAccountId = null;
                // The list is reloaded so that an account added since the first load can be found
                // by its id.
                await LoadAccounts();
                var account = Accounts.FirstOrDefault(a => a.Id == accountId);
                // A non-empty IsDestinationAccount sends the account to DestinationAccount and is
                // cleared with it. An id not in the list sets the chosen field to null.
                if (!string.IsNullOrEmpty(IsDestinationAccount))
                {
                    IsDestinationAccount = null;
                    DestinationAccount = account;
                }
                else
                {
                    Account = account;
                }
            }
        }

        /// <summary>
        /// Returns null when the id loads nothing or an item that is not a category. Otherwise the
        /// view model is built together with the parent category, which is null for a top-level
        /// category.
        /// </summary>
        private async Task<CategoryItemViewModel> GetCategory(int categoryId)
        {
            var category = await GlobalData.DatabaseService.GetItemAsync(categoryId, ItemType.Category) as CategoryItem;
            if (category == null)
            {
                return null;
            }
            var parentCategory = category.ParentCategoryId != null
                ? await GlobalData.DatabaseService.GetItemAsync(category.ParentCategoryId.Value, ItemType.Category) as CategoryItem
                : null;
            return CategoriesHelper.GetCategoryViewModel(category, parentCategory);
        }

        /// <summary>
        /// All four selections are checked whatever the current type is.
        /// </summary>
        private void ValidateSelections()
        {
            ValidateProperty(Category, nameof(Category));
            ValidateProperty(DestinationAccount, nameof(DestinationAccount));
            ValidateProperty(Recurring, nameof(Recurring));
            ValidateProperty(Account, nameof(Account));
        }

        protected override async Task<int> DoSave()
        {
            var transaction = _transaction ?? new TransactionItem();
            // A text that does not parse saves as 0, since TryParse sets the out value to 0 on
            // failure.
            double.TryParse(AmountString, out double amount);

            transaction.Date = Date;
            transaction.Amount = amount;
            transaction.Remarks = Remarks;
            transaction.IsSynced = false;
            // Links that do not belong to the current type are nulled, so an edited transaction
            // that changed type loses its old links. A transfer stores Account as its source.
            transaction.CategoryId = IsTransaction ? Category?.Id : null;
            transaction.SourceAccountId = IsTransfer ? Account?.Id : null;
            transaction.DestinationAccountId = IsTransfer ? DestinationAccount?.Id : null;
            transaction.RecurringId = IsLoan ? Recurring?.Id : null;
            transaction.IsAmortization = TransactionType == TransactionType.LoanAmortization;

            // An Id of 0 marks an item not yet stored, which is added; a loaded one is updated.
            // The integer result of the service call is returned.
            if (transaction.Id == 0)
            {
                return await GlobalData.DatabaseService.AddItemAsync(transaction);
            }
            return await GlobalData.DatabaseService.UpdateItemAsync(transaction);
        }
    }
}
