/*
 * Backs a Shell page where the user picks a category, optionally narrowed to income, expense or
 * both, and returns the chosen id to the calling page as SelectedCategoryId. Initialize reads the
 * string query parameters, loads the account's categories on the first call only, and derives a
 * favorites list and a ranked recent list from scheduled recurrings and the last 31 days of
 * transactions. LoadData turns these cached lists into groups filtered by TransactionType and
 * FilterText. FilterText edits are debounced through a swapped CancellationTokenSource before
 * reloading; the search and clear commands reload at once. Finalize removes the PropertyChanged
 * handler that Initialize adds.
 */
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Helpers.ModelHelpers;
using Obleza.Models;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Obleza.Contracts.Messages;
using Obleza.Resources;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.Selection
{
    /// <summary>
    /// Shell fills these three string properties from the navigation query before Initialize runs,
    /// and Initialize parses them.
    /// </summary>
    [QueryProperty(nameof(IsBudget), nameof(IsBudget))]
    [QueryProperty(nameof(SelectedTransactionType), nameof(SelectedTransactionType))]
    [QueryProperty(nameof(SelectedAccountId), nameof(SelectedAccountId))]
    public class CategorySelectionViewModel : ItemsViewModelBase
    {
        /// <summary>
        /// Only checked for being non-empty; any non-empty value turns on budget mode.
        /// </summary>
        public string IsBudget { get; set; }
        public string SelectedTransactionType { get; set; }
        public string SelectedAccountId { get; set; }

        /// <summary>
        /// Once true, later Initialize calls on this instance reuse the cached category lists
        /// instead of querying the database again.
        /// </summary>
        private bool _isInitialized = false;
        /// <summary>
        /// Zero means no account was passed; Initialize then falls back to the active account.
        /// </summary>
        private int _accountId = 0;

        protected override string PageName
        {
            get { return "CategorySelection"; }
        }
        bool _isBudgetMode;
        public bool IsBudgetMode
        {
            get => _isBudgetMode;
            set => SetProperty(ref _isBudgetMode, value);
        }
        ObservableRangeCollection<Grouping<CategoryItemViewModel, CategoryItemViewModel>> _categories;
        public ObservableRangeCollection<Grouping<CategoryItemViewModel, CategoryItemViewModel>> Categories
        {
            get => _categories;
            set => SetProperty(ref _categories, value);
        }

        private bool _isAnyIncome;
        public bool IsAnyIncome
        {
            get => _isAnyIncome;
            set => SetProperty(ref _isAnyIncome, value);
        }
        private bool _isAnyExpense;
        public bool IsAnyExpense
        {
            get => _isAnyExpense;
            set => SetProperty(ref _isAnyExpense, value);
        }
        private bool _isAnySyncPending;
        public bool IsAnySyncPending
        {
            get => _isAnySyncPending;
            set => SetProperty(ref _isAnySyncPending, value);
        }

        private bool _isLegendVisible;
        public bool IsLegendVisible
        {
            get => _isLegendVisible;
            set => SetProperty(ref _isLegendVisible, value);
        }

        /// <summary>
        /// These share the same CategoryItemViewModel instances, so UseCount and IsRecent set while
        /// ranking recent categories also show on those items in the other groups. The favorites
        /// list is a deferred query over _categoriesVM.
        /// </summary>
        private IEnumerable<CategoryItemViewModel> _recentCategories;
        private IEnumerable<CategoryItemViewModel> _favoriteCategories;
        private IEnumerable<CategoryItemViewModel> _categoriesVM;

        /// <summary>
        /// Sets the item type field of the base class to Category.
        /// </summary>
        public CategorySelectionViewModel()
        {
            _itemType = ItemType.Category;
        }

        private TransactionType _transactionType;
        public TransactionType TransactionType
        {
            get => _transactionType;
            set => SetProperty(ref _transactionType, value);
        }

        private bool _showTransactionTypeSelector;
        public bool ShowTransactionTypeSelector
        {
            get => _showTransactionTypeSelector;
            set => SetProperty(ref _showTransactionTypeSelector, value);
        }

        ICommand selectTransactionTypeCommand;
        public ICommand SelectTransactionTypeCommand => selectTransactionTypeCommand ?? (selectTransactionTypeCommand = new Command((obj) => DoSelectTransactionType(obj)));

        ICommand setSelectedTransactionTypeCommand;
        public ICommand SetSelectedTransactionTypeCommand => setSelectedTransactionTypeCommand ?? (setSelectedTransactionTypeCommand = new Command<TransactionType>((obj) => DoSetSelectedTransactionType(obj)));

        private void DoSelectTransactionType(object obj)
        {
            ShowTransactionTypeSelector = true;
        }

        /// <summary>
        /// Hides the selector, then reloads with the new type. The recent list keeps the ranking
        /// computed at Initialize and is only filtered again by the new type.
        /// </summary>
        private async void DoSetSelectedTransactionType(TransactionType transactionType)
        {
            ShowTransactionTypeSelector = false;
            TransactionType = transactionType;
            await LoadData();
        }

        /// <summary>
        /// Builds a new three-item list on every read.
        /// </summary>
        public IEnumerable<TransactionType> TransactionTypes
        {
            get
            {
                return new List<TransactionType>()
                {
                    TransactionType.Income,
                    TransactionType.Expense,
                    TransactionType.All
                };
            }
        }

        ICommand selectedCommand;
        public ICommand SelectedCommand => selectedCommand ?? (selectedCommand = new AsyncCommand<CategoryItemViewModel>(OnSelected));

        /// <summary>
        /// Does nothing for a null selection. Categories is cleared before navigating, and IsBusy
        /// is not reset here.
        /// </summary>
        async Task OnSelected(CategoryItemViewModel category)
        {
            if (category != null)
            {
                IsBusy = true;
                await Task.Delay(20);

                // Prepare the uri
                var id = category.Id;
                // ".." pops this page, and the query hands the id to the page below it.
                var state = $"..?SelectedCategoryId={id}";

                ClearViewModel();
                await Shell.Current.GoToAsync(state);
            }
        }

        private void ClearViewModel()
        {
            Categories = null;
        }

        protected override async Task DoAddItem()
        {
            IsBusy = true;
            await Task.Delay(20);

            // The editor takes this page's place, so the category it saves goes back to the page
            // that asked; the type and the budget flag go along under the names the editor reads.
            await Shell.Current.GoToAsync($"../CategoryEditionPage?SelectedAccountId={_accountId}&SelectedTransactionType={(int)TransactionType}&IsBudgetString={IsBudget}");
        }

        private string _filterText;
        public string FilterText
        {
            get => _filterText;
            set => SetProperty(ref _filterText, value);
        }

        /// <summary>
        /// Replaced on every FilterText change; the grouping loop reads whichever instance the
        /// field holds at that moment.
        /// </summary>
        private CancellationTokenSource _cancelSearchToken = new CancellationTokenSource();

        ICommand searchCommand;
        public ICommand SearchCommand => searchCommand ?? (searchCommand = new AsyncCommand(DoSearch));

        private async Task DoSearch()
        {
            await LoadData();
        }

        ICommand clearSearchCommand;
        public ICommand ClearSearchCommand => clearSearchCommand ?? (clearSearchCommand = new AsyncCommand(DoClearSearch));

        /// <summary>
        /// The handler is detached while FilterText is emptied so the change does not also start a
        /// debounced reload on top of the immediate one below.
        /// </summary>
        private async Task DoClearSearch()
        {
            PropertyChanged -= CategorySelectionViewModel_PropertyChanged;
            FilterText = string.Empty;
            PropertyChanged += CategorySelectionViewModel_PropertyChanged;
            await LoadData();
        }

        /// <summary>
        /// Query values are applied before the one-time load, so the first recent list is ranked
        /// for the type in effect on entry.
        /// </summary>
        public override async Task Initialize()
        {
            if (!string.IsNullOrEmpty(SelectedAccountId) && Int32.TryParse(SelectedAccountId, out int accountId))
            {
                _accountId = accountId;
            }
            // Budget mode forces Expense, and the branch below keeps it even if a type was also
            // passed.
            if (!string.IsNullOrEmpty(IsBudget))
            {
                IsBudgetMode = true;
                TransactionType = TransactionType.Expense;
            }
            if (!string.IsNullOrEmpty(SelectedTransactionType))
            {
                if (IsBudgetMode)
                {
                    TransactionType = TransactionType.Expense;
                }
                else if (Int32.TryParse(SelectedTransactionType, out int type))
                {
                    TransactionType = (TransactionType)type;
                }
                else
                {
                    TransactionType = TransactionType.All;
                }
            }

            // An id that fails to parse or is not passed leaves _accountId at 0, which triggers
            // this fallback.
            if (_accountId == 0 && GlobalData.ActiveAccount != null)
            {
                _accountId = GlobalData.ActiveAccount.Id;
            }
            if (!_isInitialized)
            {
                var categories = await GlobalData.DatabaseService.GetCategories(false, _accountId);
                _categoriesVM = CategoriesHelper.GetCategoryViewModels(categories);

                _recentCategories = await GetRecentCategories(_transactionType, _categoriesVM);
                _favoriteCategories = _categoriesVM.Where(c => c.IsFavorite);

                _isInitialized = true;
            }

            await base.Initialize();

            // Attached after base initialization, so FilterText changes made during setup do not
            // start a debounced reload.
            PropertyChanged += CategorySelectionViewModel_PropertyChanged;

            MessagingCenter.Send<ItemsViewModelBase, FocusMessage>(this, "Focus", new FocusMessage());
        }

        public override async Task Finalize()
        {
            PropertyChanged -= CategorySelectionViewModel_PropertyChanged;
            await base.Finalize();
        }

        /// <summary>
        /// The legend and emptiness flags are computed from the full cached list, ignoring the
        /// current type and filter text.
        /// </summary>
        protected override async Task LoadData()
        {
            await base.LoadData();

            Categories = await GetCategoryGroups(_categoriesVM, TransactionType);

            IsAnyIncome = _categoriesVM != null && _categoriesVM.Any(t => t.TransactionType == TransactionType.Income);
            IsAnyExpense = _categoriesVM != null && _categoriesVM.Any(t => t.TransactionType == TransactionType.Expense);
            IsAnySyncPending = _categoriesVM != null && _categoriesVM.Any(t => !t.IsSynced);
            IsLegendVisible = IsAnySyncPending || IsAnyIncome || IsAnyExpense;

            // True only when favorites, recent and all categories are each null or empty.
            IsItemsEmpty = (_favoriteCategories == null || _favoriteCategories.Count() == 0) && (_recentCategories == null || _recentCategories.Count() == 0) && (_categoriesVM == null || _categoriesVM.Count() == 0);
        }

        /// <summary>
        /// Builds, in order, a favorites group, a recently-used group, then one group per top-level
        /// category. The two header groups are added whenever their source list has items, even
        /// when the type or filter leaves them empty. Text matching lowercases both sides, so
        /// "FOOD" matches "food".
        /// </summary>
        private async Task<ObservableRangeCollection<Grouping<CategoryItemViewModel, CategoryItemViewModel>>> GetCategoryGroups(IEnumerable<CategoryItemViewModel> categories, TransactionType transactionType)
        {
            ObservableRangeCollection<Grouping<CategoryItemViewModel, CategoryItemViewModel>> categoryGroups = new ObservableRangeCollection<Grouping<CategoryItemViewModel, CategoryItemViewModel>>();

            if (_favoriteCategories != null && _favoriteCategories.Count() > 0)
            {
                var category = new CategoryItemViewModel() { Name = AppResources.FavoritesString, TransactionType = TransactionType.All };
                categoryGroups.Add(new Grouping<CategoryItemViewModel, CategoryItemViewModel>(category, _favoriteCategories.Where(c => (transactionType == TransactionType.All || c.TransactionType == transactionType) && (string.IsNullOrEmpty(_filterText) || c.Name.ToLower().Contains(_filterText.ToLower())))));
            }
            if (_recentCategories != null && _recentCategories.Count() > 0)
            {
                var category = new CategoryItemViewModel() { Name = AppResources.UsedRecentlyString, TransactionType = TransactionType.All };
                categoryGroups.Add(new Grouping<CategoryItemViewModel, CategoryItemViewModel>( category, _recentCategories.Where(c => (transactionType == TransactionType.All || c.TransactionType == transactionType) && (string.IsNullOrEmpty(_filterText) || c.Name.ToLower().Contains(_filterText.ToLower())))));
            }

            // The per-category grouping runs on a thread-pool thread.
            await Task.Run(() => 
            {
                // Top-level means ParentCategoryId is null or -1. Parents are sorted by
                // TransactionType, then Name.
                foreach (var category in categories.Where(c => (transactionType == TransactionType.All || c.TransactionType == transactionType) && (c.ParentCategoryId == null || c.ParentCategoryId == -1)).OrderBy(c => c.TransactionType).ThenBy(c => c.Name).ToList())
                {
                    // Stops adding groups when the token in the field is cancelled, which happens
                    // on the next DelayedLoadData call. The collection returned then holds only
                    // the groups added so far.
                    if (_cancelSearchToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // Each group holds the parent itself plus its direct children that match the
                    // filter. Sorting by ParentCategoryId puts the parent, with null or -1, before
                    // children with real ids.
                    var children = categories.Where(c => (c.ParentCategoryId == category.Id || c.Id == category.Id) && (string.IsNullOrEmpty(_filterText) || c.Name.ToLower().Contains(_filterText.ToLower()))).OrderBy(c => c.ParentCategoryId).ThenBy(c => c.Name);
                    // With filter "bus", a parent named "Transport" with child "Bus" is kept with
                    // just "Bus". Without a filter, every parent of the type is kept.
                    if (string.IsNullOrEmpty(_filterText) || category.Name.ToLower().Contains(_filterText.ToLower()) || children.Any())
                    {
                        categoryGroups.Add(new Grouping<CategoryItemViewModel, CategoryItemViewModel>(category, children));
                    }
                }
            });

            return categoryGroups;
        }
        
        /// <summary>
        /// Ranks at most eight categories. Each unpaid recurring with a category, dated no later
        /// than seven days from today, gives its category 100, 99, 98 and so on in order. Other
        /// categories used in the past 31 days get their transaction count. For example, a
        /// recurring category scores 100 and a category used 12 times scores 12, so the scheduled
        /// one is listed first.
        /// </summary>
        private async Task<IEnumerable<CategoryItemViewModel>> GetRecentCategories(TransactionType transactionType, IEnumerable<CategoryItemViewModel> categoryViewModels)
        {
            IList<CategoryItemViewModel> recentCategories = new List<CategoryItemViewModel>();

            // If we don't have an account yet we can't do any processing
            if (GlobalData.AccountSelector == null || GlobalData.AccountSelector.Account == null)
            {
                // Null rather than an empty list; callers check for both.
                return null;
            }

            // Get transactions and recurrings assigned to the selected account for the current month
            // Categorise by upcoming scheduled items
            var recurrings = await Helpers.ModelHelpers.RecurringsHelper.GetMonthRecurringViewModels(GlobalData.AccountSelector.Account.Id, GlobalData.SelectedDate, false, categoryViewModels);

            // Base maximum usecount, we want shortcuts based on schedule to appear first
            int maxUseCount = 100;

            foreach (var recurring in recurrings.Where(r => !r.IsPaid && r.CategoryId.HasValue && (transactionType == TransactionType.All || r.TransactionType == transactionType) && r.Date <= DateTime.Today.AddDays(7)))
            {
                var category = categoryViewModels.FirstOrDefault(c => c.Id == recurring.CategoryId);
                if (category != null)
                {
                    // A category hit by several recurrings keeps the lower count of its last hit,
                    // but is added to the list only once.
                    category.UseCount = maxUseCount--;
                    category.IsRecent = true;
                }
                if (category != null && !recentCategories.Any(c => c.Id == recurring.CategoryId))
                {
                    recentCategories.Add(category);
                }
            }

            // See if there are recent transactions related to this account that have a categoryid that we have not processed
            // Rank unique categories by usage over the last 31 days
            var recentTransactions = await GlobalData.DatabaseService.GetTransactions(GlobalData.ActiveAccount.Id, DateTime.Today.AddDays(-31), DateTime.Today.AddDays(-1));
            // Transactions are read for the active account from 31 days ago through yesterday and
            // grouped by category id, so each group's size is that category's use count.
            foreach (var grp in recentTransactions.Where(t => t.CategoryId.HasValue).GroupBy(t => t.CategoryId))
            {
                var item = grp.FirstOrDefault();
                if (item != null)
                {
                    var category = categoryViewModels.FirstOrDefault(c => c.Id == item.CategoryId);
                    // Categories already ranked from recurrings keep their recurring score and are
                    // skipped here.
                    if (category != null && (transactionType == TransactionType.All || category.TransactionType == transactionType) && !recentCategories.Any(c => c.Id == category.Id))
                    {
                        category.UseCount = grp.Count();
                        category.IsRecent = true;
                        recentCategories.Add(category);
                    }
                }
            }

            return recentCategories.OrderByDescending(c => c.UseCount).Take(8);
        }

        /// <summary>
        /// Only FilterText changes trigger the debounced reload.
        /// </summary>
        private void CategorySelectionViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FilterText")
            {
                DelayedLoadData();
            }
        }

        /// <summary>
        /// Debounces typing. Each call cancels the previous token, so a pending 500 ms wait ends
        /// cancelled. For "a", "ab", "abc" typed within 500 ms, only the wait started after "abc"
        /// completes and calls LoadData.
        /// </summary>
        private async void DelayedLoadData() {
            try
            {
                // The old source is swapped out before it is cancelled, so the delay below waits
                // on the new token.
                CancellationTokenSource cts = Interlocked.Exchange(ref _cancelSearchToken, new CancellationTokenSource());
                cts.Cancel();

                // Reload the data once the delay completes without being cancelled
                await Task.Delay(TimeSpan.FromMilliseconds(500), _cancelSearchToken.Token).ContinueWith(
                    async (task) => 
                    {
                        // Runs on the captured synchronization context only when the delay
                        // completed normally. A cancelled delay makes the awaited continuation
                        // throw TaskCanceledException, which the empty catch absorbs.
                        await LoadData();
                    },
                    CancellationToken.None,
                    TaskContinuationOptions.OnlyOnRanToCompletion,
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch { }
        }
    }
}
