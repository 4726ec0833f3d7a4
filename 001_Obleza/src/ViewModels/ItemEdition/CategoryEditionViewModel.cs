/*
 * View model for a page that creates or edits a category of an account. Shell navigation fills the
 * string query properties, and Initialize parses them. On first arrival it loads the account's
 * categories from GlobalData.DatabaseService, picks the edited category by Id or builds a new one,
 * and copies its fields through SetLocalVariables. DoSave builds a CategoryItem from the backing
 * fields and adds or updates it depending on Id. ReturnValue then navigates back with the Id or
 * clears the form for another entry. Initialize subscribes to PropertyChanged so a new
 * TransactionType reloads the parent list, and Finalize removes that subscription, so the two
 * calls are meant to come in pairs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Obleza.Contracts.Enums;
using Obleza.Converters;
using Obleza.Helpers;
using Obleza.Helpers.ModelHelpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Obleza.Validation;
using Serilog;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.ItemEdition
{
    /// <summary>
    /// Shell sets each of these string properties from the query parameter of the same name; they
    /// are only read in Initialize, not when they are set.
    /// </summary>
    [QueryProperty(nameof(SelectedTransactionType), nameof(SelectedTransactionType))]
    [QueryProperty(nameof(SelectedImageIndex), nameof(SelectedImageIndex))]
    [QueryProperty(nameof(SelectedAccountId), nameof(SelectedAccountId))]
    [QueryProperty(nameof(IsBudgetString), nameof(IsBudgetString))]
    public class CategoryEditionViewModel : ItemEditionViewModel
    {
        public string SelectedTransactionType { get; set; }
        public string SelectedImageIndex { get; set; }
        /// <summary>
        /// Only tested for being empty or not: any non-empty value forces Expense on load and keeps
        /// the transaction type selector hidden.
        /// </summary>
        public string IsBudgetString { get; set; }


        public string SelectedAccountId { get; set; }

        public override string PageTitle => AppResources.CategoryString;

        protected override string PageName => "CategoryEdit";
        public override bool ConsiderNavBar => true;

        public IEnumerable<CategoryItem> Categories { get; set; }

        /// <summary>
        /// Initialize writes _account directly, so no change notification is raised for Account
        /// there.
        /// </summary>
        private AccountItemViewModel _account;
        public AccountItemViewModel Account
        {
            get => _account;
            set => SetProperty(ref _account, value);
        }

        #region IsItemDeleted

        private bool _isItemDeleted;
        public bool IsItemDeleted
        {
            get => _isItemDeleted;
            set => SetProperty(ref _isItemDeleted, value);
        }

        #endregion

        #region Name

        private string _name;

        /// <summary>
        /// Name is also revalidated by the TransactionType and ParentCategory setters, because both
        /// call ValidateProperty(Name, nameof(Name)).
        /// </summary>
        [Required(ErrorMessageResourceName = nameof(AppResources.NameEmptyString),
            ErrorMessageResourceType = typeof(AppResources))]
        [DuplicatedCategoryValidator(ErrorMessageResourceName = nameof(AppResources.DuplicatedCategoryString),
            ErrorMessageResourceType = typeof(AppResources))]
        public string Name
        {
            get => _name;
            set
            {
                SetProperty(ref _name, value);
                // Validation runs after the value is stored, and NameErrors is raised afterwards
                // so the bound error text picks up the new result.
                ValidateProperty(value);
                OnPropertyChanged(nameof(NameErrors));
            }
        }

        #region IsDeleted

        private bool _isDeleted;

        public bool IsDeleted
        {
            get => _isDeleted;
            set => SetProperty(ref _isDeleted, value);
        }

        #endregion

        #endregion

        #region DeletedId

        /// <summary>
        /// Has no property; it is only carried from the loaded category into the item built by
        /// DoSave.
        /// </summary>
        private int _deletedId;

        #endregion

        #region Image

        private ImageSource _image;

        public ImageSource Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

       #endregion

        #region IsImageSet

        /// <summary>
        /// Derived from _imageIndex, so the ImageIndex setter has to raise its change by hand.
        /// </summary>
        public bool IsImageSet
        {
            get => _imageIndex.HasValue;
        }
        #endregion

        #region ImageIndex

        private int? _imageIndex;

        [Required(ErrorMessageResourceName = nameof(AppResources.MustSelectImageString),
            ErrorMessageResourceType = typeof(AppResources))]
        public int? ImageIndex
        {
            get => _imageIndex;
            set
            {
                SetProperty(ref _imageIndex, value);
                ValidateProperty(value);
                OnPropertyChanged(nameof(ImageErrors));
                
                // A non-null index is turned into a picture through the converter field; setting
                // ImageIndex to null clears Image, so Image and ImageIndex stay in step.
                if (_imageIndex != null)
                {
                    Image = (ImageSource)categoryImageConverter
                    .Convert(_imageIndex, typeof(int), null, System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    Image = null;
                }

                OnPropertyChanged(nameof(IsImageSet));
            }
        }

        #endregion

        #region Errors

        /// <summary>
        /// The strings passed here must match the validated property names exactly, or no errors
        /// will be found for them.
        /// </summary>
        public string NameErrors => GetErrorsString("Name");
        public string ImageErrors => GetErrorsString("ImageIndex");

        #endregion

        #region Image

        /// <summary>
        /// A field initializer, so the converter exists before any ImageIndex setter can run, even
        /// though it is declared further down.
        /// </summary>
        private readonly CategoryImageIndexToImageSourceConverter categoryImageConverter =
            new CategoryImageIndexToImageSourceConverter();

        #endregion Image

        #region Methods

        /// <summary>
        /// A null category leaves every field as it is.
        /// </summary>
        private void SetLocalVariables(CategoryItem category)
        {
            if (category != null)
            {
                Id = category.Id;
                IsDeleted = category.IsDeleted;
                _deletedId = category.DeletedId;
                // An index of 0 or below is stored as null, which leaves no image selected and
                // lets the Required check report it.
                ImageIndex = category.ImageIndex <= 0 ? (int?)null : category.ImageIndex;
                TransactionType = category.TransactionType;
                ParentCategoryId = category.ParentCategoryId;
                if (category.ParentCategoryId != null)
                {
                    // Looks the parent up in ParentCategories, so that list must be loaded before
                    // this call; when no entry matches, ParentCategory becomes null.
                    ParentCategory = ParentCategories.FirstOrDefault(c =>
                        c.Id == category.ParentCategoryId);
                }
                Name = category.Name;
                // The favorite and previous-value fields go straight to backing fields; no member
                // of this class changes them, and DoSave writes them back unchanged.
                _isFavorite = category.IsFavorite;
                _previousName = category.PreviousName;
                _prevParentCategoryId = category.PrevParentCategoryId;
                _prevTransactionType = category.PrevTransactionType;
                
            }
        }

        /// <summary>
        /// _imageIndex.Value needs an image to be selected, otherwise Nullable throws
        /// InvalidOperationException; IsSynced is always reset to false on save.
        /// </summary>
        protected override async Task<int> DoSave()
        {
            CategoryItem item = new CategoryItem
            {
                Id = Id,
                Name = _name,
                AccountId = _account.Id,
                ImageIndex = _imageIndex.Value,
                ParentCategoryId = _parentCategoryId,
                IsSynced = false,
                IsDeleted = _isDeleted,
                DeletedId = _deletedId,
                TransactionType = _transactionType,
                IsFavorite = _isFavorite,
                PreviousName = _previousName,
                PrevParentCategoryId = _prevParentCategoryId,
                PrevTransactionType = _prevTransactionType
            };
            int response = 0;
            // Id 0 means the category has never been stored, so it is added; any other Id updates
            // the existing row.
            if (item.Id == 0)
                response= await GlobalData.DatabaseService.AddItemAsync(item);
            else
                response= await GlobalData.DatabaseService.UpdateItemAsync(item);
            // Reloads the account's category list so it reflects the item just saved.
            Categories = await GlobalData.DatabaseService.GetCategories(true, _account.Id);
            return response;
        }

        /// <summary>
        /// Without AddMore, the page goes back one level and hands the Id to the previous page as
        /// SelectedCategoryId; with AddMore it stays and resets for a new entry.
        /// </summary>
        public override async Task ReturnValue()
        {
            if (!AddMore)
            {
                string navigationLine = $"..?SelectedCategoryId={Id}";
                await Shell.Current.GoToAsync(navigationLine);
            }

            else
            {
                ClearData();
            }
        }


        /// <summary>
        /// async void, so callers cannot await the reload of ParentCategories. The transaction type
        /// and parent id are kept, while the new CategoryItem resets Id to 0, so the next save adds
        /// a new item.
        /// </summary>
        public override async void ClearData()
        {
            
            base.ClearData();
            var category = new CategoryItem {TransactionType = _transactionType, ParentCategoryId = _parentCategoryId};
            ParentCategories = await GetParentCategories(category.TransactionType);
            SetLocalVariables(category);
            
        }
        #endregion Methods


        #region Commands

        public override async Task Initialize()
        {
            await  base.Initialize();
            // IsBack being empty marks a first arrival; when coming back from another page, the
            // loaded state is left untouched.
            if (string.IsNullOrEmpty(IsBack))
            {
                if (!string.IsNullOrEmpty(SelectedAccountId))
                {
                    // A missing, unparsable or unknown account id falls through to
                    // GlobalData.ActiveAccount below.
                    if (int.TryParse(SelectedAccountId, out int id) && GlobalData.AccountSelector != null &&
                        GlobalData.AccountSelector.Accounts != null)
                    {
                        _account = GlobalData.AccountSelector.Accounts.FirstOrDefault(a => a.Id == id);
                    }
                }

                if (_account == null)
                {
                    _account = GlobalData.ActiveAccount;
                }

                if (!string.IsNullOrEmpty(SelectedTransactionType))
                {
                    // An unparsable value falls back to Expense; an empty value leaves
                    // TransactionType as it is.
                    if (int.TryParse(SelectedTransactionType,
                        out int transactionTypeInt))
                    {
                        TransactionType = (TransactionType)transactionTypeInt;

                    }
                    else
                    {
                        TransactionType = TransactionType.Expense;
                    }
                }

                // A non-empty SelectedImageIndex means only the chosen image is applied, and the
                // database load in the else branch is skipped.
                if (!string.IsNullOrEmpty(SelectedImageIndex))
                {
                    if (int.TryParse(SelectedImageIndex,
                        out int selectedImageIndexInt))
                    {
                        ImageIndex = selectedImageIndexInt;
                    }
                }
                else
                {
                    try
                    {
                        Categories = await GlobalData.DatabaseService.GetCategories(true,
                            _account.Id);
                        CategoryItem category;
                        // If no category matches a non-zero Id, FirstOrDefault returns null, the
                        // dereference below throws, and the catch only logs the message.
                        if (Id == 0)
                        {
                            category =new CategoryItem
                            {
                                TransactionType = TransactionType
                            };
                        }
                        else
                        {
                            category = Categories.FirstOrDefault(a => a.Id == Id);
                        }
                        ParentCategories =
                            await GetParentCategories(category.TransactionType);
                        // In budget mode the loaded category is forced to Expense before its
                        // fields are copied.
                        if (!string.IsNullOrEmpty(IsBudgetString))
                        {
                            category.TransactionType = TransactionType.Expense;
                        }

                        SetLocalVariables(category);
                        category = null;
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex.Message);
                    }
                }
            }

            // Subscribed only after loading, so the TransactionType assignment inside
            // SetLocalVariables does not trigger a second parent reload.
            this.PropertyChanged += CategoryEditionViewModel_PropertyChanged;
        
        }
        public override async Task Finalize()
        {
            await base.Finalize();
            this.PropertyChanged -= CategoryEditionViewModel_PropertyChanged;

        }
        /// <summary>
        /// async void handler: any TransactionType change, from the selector or elsewhere, replaces
        /// ParentCategories with parents of the new type.
        /// </summary>
        private async void CategoryEditionViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TransactionType))
            {
                ParentCategories = await GetParentCategories(TransactionType);
            }

        }
        public ICommand SelectImageCommand =>
            _selectImageCommand ?? (_selectImageCommand = new AsyncCommand(DoSelectImage));

        /// <summary>
        /// Opens the image selection page; the chosen index comes back through the
        /// SelectedImageIndex query property.
        /// </summary>
        private async Task DoSelectImage()
        {
            await Shell.Current.GoToAsync(nameof(Views.Selection.ImageSelectionPage));
        }

        #region TransactionType

        public TransactionType TransactionType
        {
            get => _transactionType;
            set
            {
                SetProperty(ref _transactionType, value);
                // Revalidates Name against the new type, for example when a duplicate check
                // depends on it.
                ValidateProperty(Name, nameof(Name));
                
            }
        }

        private TransactionType _transactionType;

        #endregion
        

        private ICommand _selectImageCommand;

        #endregion

        #region SelectTransactionTypeCommand

        public ICommand SelectTransactionTypeCommand => selectTransactionTypeCommand ?? (selectTransactionTypeCommand =
            new Command(DoSelectTransactionType));

        public ICommand SetSelectedTransactionTypeCommand => setSelectedTransactionTypeCommand ??
                                                             (setSelectedTransactionTypeCommand = new Command<TransactionType>(
                                                                 DoSetSelectedTransactionType));

        #endregion

        #region Methods

        private ICommand selectTransactionTypeCommand;
        private ICommand setSelectedTransactionTypeCommand;

        /// <summary>
        /// Closes the parent selector first so that at most one selector is open; in budget mode
        /// the type selector never opens.
        /// </summary>
        private void DoSelectTransactionType(object obj)
        {
            ShowParentCategorySelector = false;
            if (string.IsNullOrEmpty(IsBudgetString))
            {
                ShowTransactionTypeSelector = true;
            }

        }

        private void DoSetSelectedTransactionType(TransactionType transactionType)
        {
            ShowTransactionTypeSelector = false;
            TransactionType = transactionType;
        }

        /// <summary>
        /// Builds a new two-item list on every read, offering only Income and Expense.
        /// </summary>
        public IEnumerable<TransactionType> TransactionTypes
        {
            get
            {
                return new List<TransactionType>
                {
                    TransactionType.Income,
                    TransactionType.Expense
                };
            }
        }

        private bool _showTransactionTypeSelector;

        public bool ShowTransactionTypeSelector
        {
            get => _showTransactionTypeSelector;
            set
            {
                SetProperty(ref _showTransactionTypeSelector, value);
               
            }
        }

        #endregion

        #region ParentCategories

        private ObservableRangeCollection<CategoryItemViewModel> _parentCategories;

        public ObservableRangeCollection<CategoryItemViewModel> ParentCategories
        {
            get => _parentCategories;
            set => SetProperty(ref _parentCategories, value);
        }

        /// <summary>
        /// Example: editing category 7 whose type has parents 3, 7 and 9 yields None, 3 and 9,
        /// because an item cannot be its own parent. For a new category Id is 0, the filter keeps
        /// every entry, and a null result from the service still yields the None entry.
        /// </summary>
        private async Task<ObservableRangeCollection<CategoryItemViewModel>> GetParentCategories(TransactionType transactionType)
        {
            // Uses _account, so parents come from the account being edited; the active account is
            // used only when no account has been set yet.
            var parentCategories = await GlobalData.DatabaseService.GetParentCategories(transactionType, _account?.Id ?? GlobalData.ActiveAccount.Id);
            List<CategoryItem> parentCategoriesList = new List<CategoryItem>();
            if (parentCategories != null)
            {
                parentCategoriesList.AddRange(parentCategories);
            }
            
            // The None entry has the default Id, which the filter keeps and
            // DoSetSelectedParentCategory treats as "no parent".
            parentCategoriesList.Insert(0,new CategoryItem {Name=AppResources.NoneString});
            return new ObservableRangeCollection<CategoryItemViewModel>(
                CategoriesHelper.GetCategoryViewModels(parentCategoriesList.Where(c=>c.Id!=Id||c.Id==0)));
        }



        #endregion


        #region SelectParentCategoryCommand

        public ICommand SelectParentCategoryCommand => selectParentCategoryCommand ?? (selectParentCategoryCommand =
            new Command(DoSelectParentCategory));

        public ICommand SetSelectedParentCategoryCommand => setSelectedParentCategoryCommand ??
                                                             (setSelectedParentCategoryCommand = new Command<CategoryItemViewModel>(
                                                                 DoSetSelectedParentCategory));

        #endregion

        #region Methods

        private ICommand selectParentCategoryCommand;
        private ICommand setSelectedParentCategoryCommand;

        #region ParentCategoryId

        private int? _parentCategoryId;

        public int? ParentCategoryId
        {
            get => _parentCategoryId;
            set => SetProperty(ref _parentCategoryId, value);
        }

        #endregion
        #region IsParentCategory

        /// <summary>
        /// True when no parent is selected, which makes the category a top-level one.
        /// </summary>
        public bool IsParentCategory
        {
            get => ParentCategory == null;
        }
        #endregion

        #region ParentCategory

        private CategoryItemViewModel _parentCategory;

        public CategoryItemViewModel ParentCategory
        {
            get => _parentCategory;
            set
            {
                SetProperty(ref _parentCategory, value);
                // Changing the parent revalidates Name and refreshes IsParentCategory, which is
                // derived from ParentCategory.
                ValidateProperty(Name, nameof(Name));
                OnPropertyChanged(nameof(IsParentCategory));
            }
        }

        #region ShowParentCategorySelector

        private bool _showParentCategorySelector;

        public bool ShowParentCategorySelector
        {
            get => _showParentCategorySelector;
            set => SetProperty(ref _showParentCategorySelector, value);

        }

        #endregion

        private void DoSelectParentCategory(object obj)
        {
            ShowTransactionTypeSelector = false;
            ShowParentCategorySelector = true;
        }

        /// <summary>
        /// A positive Id selects that parent; the None entry (Id 0) clears both the id and the view
        /// model so the category becomes top-level.
        /// </summary>
        private void DoSetSelectedParentCategory(CategoryItemViewModel category)
        {
            ShowParentCategorySelector = false;
            if (category.Id > 0)
            {
                ParentCategoryId = category.Id;
                ParentCategory = category;
            }

            else
            {
                ParentCategoryId = null;
                ParentCategory = null;
            }
        }

        #endregion


        #endregion

        #region PreviousFields

        /// <summary>
        /// Filled only from the loaded category in SetLocalVariables and passed back unchanged by
        /// DoSave.
        /// </summary>
        private bool _isFavorite;
        private string _previousName;
        private int? _prevParentCategoryId;
        private TransactionType _prevTransactionType;

        #endregion

    }


}
