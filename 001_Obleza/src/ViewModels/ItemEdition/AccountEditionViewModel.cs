/*
 * View model for a page that creates or edits an account, with fields bound to the page and
 * validated each time they are set. Initialize loads the stored accounts and, for a new account
 * only, a grouped list of default categories, then copies one account's values into the bound
 * properties through SetLocalVariables. A non-empty SelectedImageIndex query value is treated as a
 * return from image selection, so only the image changes and the other fields keep their values.
 * Save asks for confirmation when a new account has no category selected; DoSave writes the
 * account and, for new accounts, the selected categories with their subcategories. Category
 * selections are linked through PropertyChanged handlers that Initialize attaches and Finalize
 * detaches.
 */
using Obleza.Contracts.Enums;
using Obleza.Models;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Obleza.Converters;
using Obleza.Validation;
using Obleza.Views;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.ItemEdition
{
    /// <summary>
    /// Shell fills these two string properties from query parameters of the same names before
    /// Initialize reads them.
    /// </summary>
    [QueryProperty("SelectedImageIndex", "SelectedImageIndex")]
    [QueryProperty("IsDestinationAccount", "IsDestinationAccount")]
    public class AccountEditionViewModel : ItemEditionViewModel
    {
        private string _name;
        private int? _imageIndex;
        private ImageSource _image;
        private bool _isDeleted;
        private bool _isDefault;
        /// <summary>
        /// These fields are not shown on the page; they are kept only so DoSave can write them back
        /// unchanged.
        /// </summary>
        private int _deletedId;
        private AccountType _accountType;
        private string _initialBalanceString;
        private string _creditLimitString;
        private IList<AccountCategoryViewModel> _allCategories;
        private IEnumerable<Grouping<CategoryItem, CategoryItem>> _groupedCategories;
        private bool _isAnyCategorySelected;
        private bool _isAnyAccount;
        private AccountItemViewModel _selectedAccount;
        private bool _isDestinationAccount;
        private bool _reconcile;
        /// <summary>
        /// Holds the account's PreviousName while editing, so the saved record keeps it.
        /// </summary>
        private string _prevName;
        /// <summary>
        /// One converter instance is reused for each image lookup instead of creating one per call.
        /// </summary>
        private readonly AccountImageIndexToImageSourceConverter accountImageConverter = new AccountImageIndexToImageSourceConverter();
        private readonly CategoryImageIndexToImageSourceConverter categoryImageConverter = new CategoryImageIndexToImageSourceConverter();
        /// <summary>
        /// Each group's key is a parent category, and its items are that same parent followed by
        /// its subcategories.
        /// </summary>
        private ObservableRangeCollection<Grouping<AccountCategoryViewModel, AccountCategoryViewModel>> _categories;

        public string SelectedImageIndex { get; set; }
        public string IsDestinationAccount { get; set; }

        public override string PageTitle => Resources.AppResources.AccountString;
        protected override string PageName => "AccountEdit";
        public override bool ConsiderNavBar => true;
        public bool Reconcile
        {
            get => _reconcile;
            set => SetProperty(ref _reconcile, value);
        }
        public bool IsAnyCategorySelected
        {
            get => _isAnyCategorySelected;
            set => SetProperty(ref _isAnyCategorySelected, value);
        }
        public bool IsAnyAccount
        {
            get => _isAnyAccount;
            set => SetProperty(ref _isAnyAccount, value);
        }
        public IEnumerable<AccountItem> Accounts { get; set; }
        public ObservableRangeCollection<Grouping<AccountCategoryViewModel, AccountCategoryViewModel>> Categories
        {
            get => _categories;
            set => SetProperty(ref _categories, value);
        }
        public AccountItemViewModel SelectedAccount
        {
            get => _selectedAccount;
            set => SetProperty(ref _selectedAccount, value);
        }
        public ImageSource Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }
        /// <summary>
        /// Derived from ImageIndex, so the ImageIndex setter raises its change notice by hand.
        /// </summary>
        public bool IsImageSet => _imageIndex.HasValue;

        [Required(ErrorMessageResourceName = "MustSelectImageString", ErrorMessageResourceType = typeof(Resources.AppResources))]
        public int? ImageIndex
        {
            get => _imageIndex;
            set
            {
                // The value is stored before validation so the error list matches the new value;
                // ImageErrors is then refreshed so the page shows it.
                SetProperty(ref _imageIndex, value);
                ValidateProperty(value);
                OnPropertyChanged(nameof(ImageErrors));
                // A null index clears the picture, which also hides it through IsImageSet.
                if (_imageIndex.HasValue)
                {
                    Image = (ImageSource)accountImageConverter.Convert(_imageIndex, typeof(int), null, System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    Image = null;
                }
                OnPropertyChanged(nameof(IsImageSet));
            }
        }
        /// <summary>
        /// Recomputed on each read from the errors that ValidateProperty recorded for ImageIndex.
        /// </summary>
        public string ImageErrors => GetErrorsString(nameof(ImageIndex));

        [Required(ErrorMessageResourceName = "NameEmptyString", ErrorMessageResourceType = typeof(Resources.AppResources))]
        [DuplicatedAccountValidator(ErrorMessageResourceName = "DuplicatedAccountString", ErrorMessageResourceType = typeof(Resources.AppResources))]
        public string Name
        {
            get => _name;
            set
            {
                SetProperty(ref _name, value);
                ValidateProperty(value);
                OnPropertyChanged(nameof(NameErrors));
            }
        }
        public string NameErrors => GetErrorsString(nameof(Name));
        public IEnumerable<AccountType> AccountTypes => Helpers.GlobalData.AccountTypes;
        public AccountType AccountType
        {
            get => _accountType;
            set => SetProperty(ref _accountType, value);
        }

        [AmountValidator(IsNegativeAllowed = true, ErrorMessageResourceName = "InvalidAmountString", ErrorMessageResourceType = typeof(Resources.AppResources))]
        public string InitialBalanceString
        {
            get => _initialBalanceString;
            set
            {
                SetProperty(ref _initialBalanceString, value);
                ValidateProperty(value);
                OnPropertyChanged(nameof(InitialBalanceErrors));
            }
        }
        public string InitialBalanceErrors => GetErrorsString(nameof(InitialBalanceString));

        [CreditAmountValidator(ErrorMessageResourceName = "InvalidAmountString", ErrorMessageResourceType = typeof(Resources.AppResources))]
        public string CreditLimitString
        {
            get => _creditLimitString;
            set
            {
                SetProperty(ref _creditLimitString, value);
                ValidateProperty(value);
                OnPropertyChanged(nameof(CreditLimitErrors));
            }
        }
        public string CreditLimitErrors => GetErrorsString(nameof(CreditLimitString));

        /// <summary>
        /// The command is created on first use and then reused, so bindings always see the same
        /// instance.
        /// </summary>
        public ICommand SelectImageCommand => _selectImageCommand ?? (_selectImageCommand = new AsyncCommand(DoSelectImage));
        private ICommand _selectImageCommand;

        public ICommand ToggleInitalBalanceSignCommand => _toggleInitialBalanceSignCommand ?? (_toggleInitialBalanceSignCommand = new Command(DoToggleInitialBalanceSign));
        private ICommand _toggleInitialBalanceSignCommand;

        /// <summary>
        /// A null account leaves every field as it is. Each property setter runs its own
        /// validation, so loading an account also refreshes the error strings.
        /// </summary>
        private void SetLocalVariables(AccountItem account)
        {
            if (account != null)
            {
                Id = account.Id;
                // An index of 0 or less is treated as no image, so the Required rule reports it
                // until the user picks one.
                ImageIndex = account.ImageIndex > 0 ? account.ImageIndex : (int?)null;
                Name = account.Name;
                _isDeleted = account.IsDeleted;
                _isDefault = account.IsDefault;
                _deletedId = account.DeletedId;
                AccountType = account.AccountType;
                _prevName = account.PreviousName;
                // A new account with a zero balance shows an empty field instead of "0"; an
                // existing account (Id above 0) always shows its stored balance, even 0.
                if (account.InitialBalance != 0 || Id > 0)
                {
                    InitialBalanceString = account.InitialBalance.ToString();
                }
                else
                {
                    InitialBalanceString = string.Empty;
                }
                CreditLimitString = account.CreditLimit.ToString();
                Reconcile = account.Reconcile;

            }
        }
        protected override async Task Save()
        {
            bool shouldSave = true;
            // The check runs only for new accounts; in edit mode the short-circuit means
            // Categories, which Initialize loads only for new accounts, is never read.
            if (!IsEditMode && !Categories.Any(c => c.Key.IsSelected))
            {
                IsBusy = true;
                try
                {
                    //Ask user a confirmation before saving a process with no categories
                    if (!await Application.Current.MainPage.DisplayAlert(Resources.AppResources.CategoriesString, Resources.AppResources.NoCategoriesSelectedMessageString, Resources.AppResources.YesString, Resources.AppResources.NoString))
                    {
                        //User chosed "no" option. So , stop saving
                        shouldSave = false;
                    }
                }
                catch (Exception e)
                {
                    //Just catching UI exceptions , but no need to alert to user
                    Log.Error(e.Message);
                }
                finally
                {
                    // IsBusy is cleared even when the alert fails, so the page is not left in a
                    // busy state.
                    IsBusy = false;
                }

            }
            // When the dialog throws, shouldSave stays true and saving goes ahead.
            if (shouldSave)
            {
                await base.Save();
            }
        }
        /// <summary>
        /// Returns the stored account's id, from the add call for a new account or the update call
        /// for an existing one.
        /// </summary>
        protected override async Task<int> DoSave()
        {
            // A failed parse leaves the value at 0, so an empty balance field is stored as 0.
            double.TryParse(InitialBalanceString, out double initialBalance);
            double.TryParse(CreditLimitString, out double creditLimit);
            // ImageIndex reads _imageIndex.Value, which throws InvalidOperationException if no
            // image is selected, so an image must be chosen before this runs.
            AccountItem account = new AccountItem
            {
                Id = Id,
                Name = _name,
                ImageIndex = _imageIndex.Value,
                AccountType = _accountType,
                IsSynced = false,
                IsDeleted = _isDeleted,
                IsDefault = _isDefault,
                DeletedId = _deletedId,
                InitialBalance = initialBalance,
                CreditLimit = creditLimit,
                Reconcile = _reconcile,
                PreviousName = _prevName
            };

            // When no other account was loaded, this one is marked as the default.
            if (Accounts == null || Accounts.Count() == 0)
            {
                account.IsDefault = true;
            }
            var accountId = 0;
            if (account.Id == 0)
            {
                accountId = await Helpers.GlobalData.DatabaseService.AddItemAsync(account);
                // Categories are written only for a new account, after the insert returns the id
                // they must reference.
                await DoAddSelectedCategories(accountId);
            }
            else
            {
                accountId = await Helpers.GlobalData.DatabaseService.UpdateItemAsync(account);
            }
            // For the first account, the global active account is reloaded from the database after
            // the save.
            if (Accounts == null || Accounts.Count() == 0)
            {
                Helpers.GlobalData.ActiveAccount = await Helpers.GlobalData.DatabaseService.GetActiveAccount();
            }
            // Keeps the cached active account's name in step when that account was the one just
            // saved.
            if (Helpers.GlobalData.ActiveAccount != null && Helpers.GlobalData.ActiveAccount.Id == accountId)
            {
                Helpers.GlobalData.ActiveAccount.Name = account.Name;
            }
            return accountId;
        }

        public override void ClearData()
        {
            base.ClearData();
            // Select is lazy; ToList forces it to run so every category's IsSelected is actually
            // set to false.
            _allCategories.Select(c => c.IsSelected = false).ToList();

            // Only the account type carries over, so the next entry keeps the chosen type while
            // the other fields reset.
            AccountItem account = new AccountItem
            {
                AccountType = _accountType
            };
            // The new AccountItem has Id 0 and initial balance 0, so the initial balance field is
            // left empty as for a fresh account.
            SetLocalVariables(account);

        }
        /// <summary>
        /// When AddMore is off, the page goes back one level with the saved id, for example
        /// "..?SelectedAccountId=7&amp;IsDestinationAccount=true" when opened for a destination
        /// account; when it is on, the form is cleared for another entry.
        /// </summary>
        public override async Task ReturnValue()
        {
            if (!AddMore)
            {
                string navigationPage = $"..?SelectedAccountId={Id}";
                if (_isDestinationAccount)
                {
                    navigationPage += "&IsDestinationAccount=true";
                }
                await Shell.Current.GoToAsync(navigationPage);
            }
            else
            {
                ClearData();
            }
        }
        private async Task DoSelectImage()
        {
            // The image page is told that an account image is wanted; the chosen index returns
            // through SelectedImageIndex.
            await Shell.Current.GoToAsync("ImageSelectionPage?IsAccount=true");

        }
        private void DoToggleInitialBalanceSign(object obj)
        {
            if (double.TryParse(InitialBalanceString, out double initialBalance))
            {
                initialBalance = initialBalance * -1;
            }
            // When parsing fails, initialBalance is 0, so unparsable text is replaced with "0". For example,
            // "12.5" becomes "-12.5".
            InitialBalanceString = initialBalance.ToString();
        }
        public override async Task Initialize()
        {
            await base.Initialize();
            // A non-empty IsBack skips all loading so the values already on the page are kept.
            if (string.IsNullOrEmpty(IsBack))
            {
                // Any non-empty value, not only "true", marks the account as a destination
                // account.
                if (!string.IsNullOrEmpty(IsDestinationAccount))
                {
                    _isDestinationAccount = true;
                }
                if (string.IsNullOrEmpty(SelectedImageIndex))
                {
                    //If user not coming from image selection page
                    try
                    {
                        Accounts = await Helpers.GlobalData.DatabaseService.GetAccounts(false);
                        if (!IsEditMode)
                        {
                            // Default categories are only offered when creating an account; edit
                            // mode leaves Categories unset.
                            _groupedCategories = await Helpers.GlobalData.DatabaseService.GetDefaultCategoriesAsync();
                            Categories = GetGroupedCategories(_groupedCategories);
                        }
                        AccountItem account;
                        if (Id == 0)
                        {
                            account = new AccountItem
                            {
                                AccountType = AccountType.Wallet
                            };
                        }
                        else
                        {
                            // If no loaded account has this Id, account is null and
                            // SetLocalVariables leaves the fields unchanged.
                            account = Accounts.FirstOrDefault(a => a.Id == Id);
                        }
                        SetLocalVariables(account);
                    }
                    catch (Exception e)
                    {
                        // Load errors are only logged, so the page stays open with whatever was
                        // filled so far.
                        Log.Error(e.Message);
                    }
                }
                else
                {
                    // A value that is not an integer is ignored and the previous image stays.
                    if (int.TryParse(SelectedImageIndex, out int index))
                    {
                        ImageIndex = index;
                    }
                }
            }
            // Runs on every Initialize, including returns from other pages, so it rebuilds
            // _allCategories from the current Categories.
            RegisterCategoryEvents();
        }
        public override async Task Finalize()
        {
            await base.Finalize();
            // Detaches the category handlers when the page is left so they no longer react to
            // changes.
            UnRegisterCategoryEvents();
        }

        /// <summary>
        /// Each selected parent is inserted first, so its new id can be used as ParentCategoryId
        /// for its selected subcategories; subcategories of an unselected parent are skipped.
        /// </summary>
        private async Task DoAddSelectedCategories(int accountId)
        {
            foreach (Grouping<AccountCategoryViewModel, AccountCategoryViewModel> group in Categories)
            {
                AccountCategoryViewModel item = group.Key;
                if (item.IsSelected)
                {
                    var newItem = new CategoryItem
                    {
                        AccountId = accountId,
                        ImageIndex = item.ImageIndex,
                        IsActive = true,
                        Name = item.Name,
                        TransactionType = item.TransactionType
                    };
                    var parentId = await Helpers.GlobalData.DatabaseService.AddItemAsync(newItem);
                    // The group also contains the parent itself, which the IsParentCategory test
                    // filters out so it is not inserted twice.
                    foreach (var subCategory in group)
                    {
                        if (!subCategory.IsParentCategory && subCategory.IsSelected)
                        {
                            var subCategoryItem = new CategoryItem
                            {
                                AccountId = accountId,
                                ParentCategoryId = parentId,
                                ImageIndex = subCategory.ImageIndex,
                                IsActive = true,
                                Name = subCategory.Name,
                                TransactionType = subCategory.TransactionType
                            };
                            await Helpers.GlobalData.DatabaseService.AddItemAsync(subCategoryItem);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reacts to any property change of a category, not only IsSelected. Handlers are detached
        /// while other categories are changed so those changes do not call back into this method.
        /// </summary>
        private void Category_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is AccountCategoryViewModel category)
            {
                if (category.IsParentCategory)
                {
                    UnRegisterCategoryEvents();
                    // Selecting or clearing a parent sets all of its subcategories to the same
                    // state; the parent has no ParentCategory, so it is not in this set.
                    var subCategories = _allCategories.Where(c => c.ParentCategory == category);
                    foreach (var subCategory in subCategories)
                    {
                        subCategory.IsSelected = category.IsSelected;
                    }
                    RegisterCategoryEvents();
                }
                else if (!category.IsParentCategory)
                {
                    // Selecting a subcategory also selects its parent, but clearing one leaves the
                    // parent selected.
                    if (category.IsSelected)
                    {
                        UnRegisterCategoryEvents();
                        category.ParentCategory.IsSelected = true;
                        RegisterCategoryEvents();
                    }
                }

            }
            // Recomputed after every change so the flag matches the current selections.
            IsAnyCategorySelected = _allCategories.Any(c => c.IsSelected);

        }
        private void RegisterCategoryEvents()
        {
            // The list is replaced on each call, and every category gets a new handler, so
            // UnRegisterCategoryEvents must run first to avoid attaching the same handler twice.
            _allCategories = new List<AccountCategoryViewModel>();

            if (Categories != null)
            {
                foreach (Grouping<AccountCategoryViewModel, AccountCategoryViewModel> group in Categories)
                {
                    // Parents are included because each group lists its parent as the first item.
                    foreach (AccountCategoryViewModel category in group)
                    {
                        category.PropertyChanged += Category_PropertyChanged;
                        _allCategories.Add(category);
                    }
                }
            }
        }
        /// <summary>
        /// Only categories in the current _allCategories list lose their handler; with no list yet
        /// nothing happens.
        /// </summary>
        private void UnRegisterCategoryEvents()
        {
            if (_allCategories != null)
            {
                foreach (AccountCategoryViewModel cat in _allCategories)
                {
                    cat.PropertyChanged -= Category_PropertyChanged;
                }
            }
        }
        /// <summary>
        /// Turns stored category groups into view model groups, with the parent as the key and as
        /// the first item, followed by one view model per subcategory pointing back to it.
        /// </summary>
        private ObservableRangeCollection<Grouping<AccountCategoryViewModel, AccountCategoryViewModel>> GetGroupedCategories(IEnumerable<Grouping<CategoryItem, CategoryItem>> groupedCategories)
        {
            ObservableRangeCollection<Grouping<AccountCategoryViewModel, AccountCategoryViewModel>> result = new ObservableRangeCollection<Grouping<AccountCategoryViewModel, AccountCategoryViewModel>>();
            foreach (Grouping<CategoryItem, CategoryItem> group in groupedCategories)
            {
                AccountCategoryViewModel parentCategory = GetCategoryViewModel(group.Key, null);
                List<AccountCategoryViewModel> subcategories = new List<AccountCategoryViewModel>
                {
                    parentCategory
                };

                foreach (var category in group.Items)
                {
                    subcategories.Add(GetCategoryViewModel(category, parentCategory));
                }
                result.Add(new Grouping<AccountCategoryViewModel, AccountCategoryViewModel>(parentCategory, subcategories));
            }
            return result;
        }
        /// <summary>
        /// A null parentCategory marks the result as a parent category; otherwise it is a
        /// subcategory linked to that parent.
        /// </summary>
        private AccountCategoryViewModel GetCategoryViewModel(CategoryItem category, AccountCategoryViewModel parentCategory)
        {
            return new AccountCategoryViewModel
            {
                IsParentCategory = parentCategory == null,
                ParentCategory = parentCategory,
                Name = category.Name,
                TransactionType = category.TransactionType,
                ImageIndex = category.ImageIndex,
                Image = (ImageSource)categoryImageConverter.Convert(category.ImageIndex, typeof(int), null, System.Globalization.CultureInfo.CurrentCulture)

            };
        }

    }
}
