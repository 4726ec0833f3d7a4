/*
 * View model for a category list that groups top-level categories with their direct subcategories,
 * filtered by transaction type, deleted state and search text. LoadData reads the selected
 * account's categories from the database, builds the groups on a worker thread, and sets legend
 * and empty-state flags from the unfiltered list. After Initialize, a PropertyChanged handler
 * reloads immediately when ShowDeleted changes and, after a 500 ms pause, when FilterText changes;
 * picking a transaction type reloads directly. Finalize removes that handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Helpers.ModelHelpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.ItemManagement
{
    public class CategoriesViewModel : ItemsViewModelBase
    {

        /// <summary>
        /// Each group's key is a top-level category, and its members are that category plus its
        /// matching direct children.
        /// </summary>
        ObservableRangeCollection<Grouping<CategoryItemViewModel, CategoryItemViewModel>> _categories;

        /// <summary>
        /// These flags are computed from every loaded category, ignoring the type and text filters,
        /// and drive the legend.
        /// </summary>
        bool _isAnyIncome;
        bool _isAnyExpense;
        bool _isAnySyncPending;
        bool _isLegendVisible;

        ICommand _toggleIsFavoriteCommand;

        #region Overridden Properties

        protected override string PageName => "Categories";
        public override bool ConsiderNavBar => true;

        #endregion

        #region Public Properties

        public ICommand ToggleIsFavoriteCommand => _toggleIsFavoriteCommand
            ?? (_toggleIsFavoriteCommand = new AsyncCommand<CategoryItemViewModel>(DoToggleIsFavorite));

        public ObservableRangeCollection<Grouping<CategoryItemViewModel, CategoryItemViewModel>> Categories
        {
            get => _categories;
            set => SetProperty(ref _categories, value);
        }

        public bool IsAnyIncome
        {
            get => _isAnyIncome;
            set => SetProperty(ref _isAnyIncome, value);
        }

        public bool IsAnyExpense
        {
            get => _isAnyExpense;
            set => SetProperty(ref _isAnyExpense, value);
        }

        public bool IsAnySyncPending
        {
          get => _isAnySyncPending;
          set => SetProperty(ref _isAnySyncPending, value);
        }

        public bool IsLegendVisible
        {
          get => _isLegendVisible;
          set => SetProperty(ref _isLegendVisible, value);
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Replaced on each FilterText change; the replaced source is cancelled, which abandons the
        /// earlier pending reload.
        /// </summary>
        CancellationTokenSource _cancelSearchToken = new CancellationTokenSource();

        #endregion

        #region Constructor

        public CategoriesViewModel()
        {
            _itemType = ItemType.Category;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Flips the flag on the displayed row at once. It then fetches the stored category, flips
        /// that copy's own flag and saves it, and marks both unsynced.
        /// </summary>
        private async Task DoToggleIsFavorite(CategoryItemViewModel category)
        {
            category.IsFavorite = !category.IsFavorite;
            category.IsSynced = false;

            var dbCategory = await GlobalData.DatabaseService
                .GetItemAsync(category.Id, ItemType.Category) as CategoryItem;
            dbCategory.IsFavorite = !dbCategory.IsFavorite;
            dbCategory.IsSynced = false;
            await GlobalData.DatabaseService.UpdateItemAsync(dbCategory);
        }

        #endregion

        #region Transaction Type

        TransactionType _transactionType;
        public TransactionType TransactionType
        {
            get => _transactionType;
            set => SetProperty(ref _transactionType, value);
        }

        bool _showTransactionTypeSelector;
        public bool ShowTransactionTypeSelector
        {
            get => _showTransactionTypeSelector;
            set => SetProperty(ref _showTransactionTypeSelector, value);
        }

        ICommand selectTransactionTypeCommand;
        /// <summary>
        /// The command parameter is ignored; the command only opens the type selector.
        /// </summary>
        public ICommand SelectTransactionTypeCommand => selectTransactionTypeCommand
            ?? (selectTransactionTypeCommand = new Command((obj) => DoSelectTransactionType(obj)));

        ICommand setSelectedTransactionTypeCommand;
        public ICommand SetSelectedTransactionTypeCommand => setSelectedTransactionTypeCommand
          ?? (setSelectedTransactionTypeCommand = new Command<TransactionType>((transactionType) => DoSetSelectedTransactionType(transactionType)));

        private void DoSelectTransactionType(object obj)
        {
            ShowTransactionTypeSelector = true;
        }

        /// <summary>
        /// async void because a Command invokes it; the reload is not awaited by the caller.
        /// </summary>
        private async void DoSetSelectedTransactionType(TransactionType transactionType)
        {
            ShowTransactionTypeSelector = false;
            TransactionType = transactionType;
            await LoadData();
        }

        /// <summary>
        /// Offered to the selector in this order; All turns off type filtering in
        /// GetCategoryGroups.
        /// </summary>
        public IEnumerable<TransactionType> TransactionTypes => new List<TransactionType>
        {
            TransactionType.Income,
            TransactionType.Expense,
            TransactionType.All
        };
        #endregion

        #region Show Deleted

        bool _showDeleted;
        public bool ShowDeleted
        {
            get => _showDeleted;
            set => SetProperty(ref _showDeleted, value);
        }

        #endregion

        #region Search

        string _filterText;
        public string FilterText
        {
            get => _filterText;
            set => SetProperty(ref _filterText, value);
        }

        ICommand searchCommand;
        public ICommand SearchCommand => searchCommand
            ?? (searchCommand = new AsyncCommand(DoSearch));

        private async Task DoSearch()
        {
            await LoadData();
        }

        ICommand clearSearchCommand;
        public ICommand ClearSearchCommand => clearSearchCommand
            ?? (clearSearchCommand = new AsyncCommand(DoClearSearch));

        private async Task DoClearSearch()
        {
            // Detaching first keeps the clear from scheduling a delayed reload, so only the direct
            // reload below runs.
            PropertyChanged -= CategoriesViewModel_PropertyChanged;
            FilterText = string.Empty;
            PropertyChanged += CategoriesViewModel_PropertyChanged;

            await LoadData();
        }

        #endregion

        #region Overridden Methods

        public override async Task Initialize()
        {
            // Set before the handler is attached, so it does not trigger a reload through the
            // handler.
            TransactionType = TransactionType.All;

            await base.Initialize();

            // Attached only after base initialization, so property changes made during it do not
            // reach the handler.
            PropertyChanged += CategoriesViewModel_PropertyChanged;
        }

        public override async Task Finalize()
        {
            PropertyChanged -= CategoriesViewModel_PropertyChanged;

            await base.Finalize();
        }

        protected override async Task LoadData()
        {
            await base.LoadData();

            if (IsAccountSet)
            {
                // ShowDeleted is passed through, so deleted categories are loaded only when it is
                // on.
                var categories = await GlobalData.DatabaseService.GetCategories(ShowDeleted, GlobalData.AccountSelector.Account.Id);

                var categoriesVM = categories.GetCategoryViewModels();

                Categories = await GetCategoryGroups(categoriesVM, TransactionType);

                IsAnyIncome = categories != null && categories.Any(t => t.TransactionType == TransactionType.Income);
                IsAnyExpense = categories != null && categories.Any(t => t.TransactionType == TransactionType.Expense);
                IsAnySyncPending = categories != null && categories.Any(t => t.IsSynced == false);

                IsLegendVisible = IsAnySyncPending || IsAnyIncome || IsAnyExpense;

                // Counts every loaded category, so a search that hides every group does not make
                // the list empty.
                IsItemsEmpty = categoriesVM == null || categoriesVM.Count() == 0;
            }

            else
            {
                // With no account, a single placeholder row named with the none string is shown
                // instead.
                var newList = new List<CategoryItemViewModel>();
                newList.Add(new CategoryItemViewModel { Name = AppResources.NoneString });

                Categories = await GetCategoryGroups(newList, TransactionType);
            }
        }

        private async Task<ObservableRangeCollection<Grouping<CategoryItemViewModel, CategoryItemViewModel>>> GetCategoryGroups(IEnumerable<CategoryItemViewModel> categories, TransactionType transactionType)
        {
            var categoryGroups = new ObservableRangeCollection<Grouping<CategoryItemViewModel, CategoryItemViewModel>>();

            // Grouping runs on a worker thread; the finished collection is assigned to Categories
            // back in LoadData.
            await Task.Run(() =>
            {
                // Top-level means ParentCategoryId is null or -1. With a type other than All, only
                // that type is kept. Results are ordered by type, then name.
                foreach (var category in
                    categories
                .Where(c => (transactionType == TransactionType.All || (c.TransactionType == transactionType))
                                && (c.ParentCategoryId == null || c.ParentCategoryId == -1))
                .OrderBy(c => c.TransactionType)
                .ThenBy(c => c.Name)
                .ToList())
                {
                    // Reads the _filterText field, not a parameter, and compares it
                    // case-insensitively through ToLower. Only direct children are included, so
                    // deeper descendants do not appear in any group. Ordering by ParentCategoryId
                    // puts a null parent first, so a header whose parent is null leads its group.
                    var groupedCategories = categories
                        .Where(c => ((c.ParentCategoryId == category.Id || c.Id == category.Id))
                                   && (string.IsNullOrEmpty(_filterText) || c.Name.ToLower().Contains(_filterText.ToLower())))
                        .OrderBy(c => c.ParentCategoryId)
                        .ThenBy(c => c.Name);

                    // With filter "foo", a header "Food" is kept. A header "Drinks" with a child
                    // "Foo Bar" is also kept, and that group holds only the child. A group with no
                    // match is dropped.
                    if (string.IsNullOrEmpty(_filterText) || category.Name.ToLower().Contains(_filterText.ToLower()) || groupedCategories.Any())
                        categoryGroups.Add(new Grouping<CategoryItemViewModel, CategoryItemViewModel>(category, groupedCategories));
                }

            });

          return categoryGroups;
        }

        #endregion

        #region Event Handler Methods

        /// <summary>
        /// TransactionType is not handled here because DoSetSelectedTransactionType already
        /// reloads.
        /// </summary>
        private async void CategoriesViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "FilterText":
                    DelayedLoadData();
                    break;
                case "ShowDeleted":
                    await LoadData();
                    break;
            }
        }
        #endregion

        #region Private Methods

        private async void DelayedLoadData()
        {
            try
            {
                // Swaps in a fresh source and cancels the old one. If "a" then "b" are typed
                // within 500 ms, the delay started for "a" is cancelled, and one reload runs 500
                // ms after "b".
                Interlocked.Exchange(ref _cancelSearchToken, new CancellationTokenSource()).Cancel();

               // The continuation runs only if the delay finished uncancelled, and it runs on the
               // calling synchronization context. Because the lambda is async, this await ends
               // once the lambda returns its task, not when LoadData completes.
               await Task.Delay(TimeSpan.FromMilliseconds(500), _cancelSearchToken.Token).ContinueWith(async task =>
               {
                   await LoadData();
               },
               CancellationToken.None,
               TaskContinuationOptions.OnlyOnRanToCompletion,
               TaskScheduler.FromCurrentSynchronizationContext());

            }
            catch
            {
            }
        }

        #endregion
    }
}
