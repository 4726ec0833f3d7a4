/*
 * Shared behaviour for list screens: commands that open an edit page for the current item kind,
 * delete an item after confirmation, and reload the list. Initialize hooks the global account
 * selector's PropertyChanged event, subscribes to "DataUpdated" messages from the database
 * service, then loads data. Finalize removes both hooks, so each Initialize needs a matching
 * Finalize. Every reload path (account change, update message, deletion) goes through the virtual
 * LoadData, which subclasses override to fill Items. Subclasses set _itemType to choose the edit
 * route.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Obleza.Contracts.Messages;
using Obleza.Helpers;
using Obleza.Resources;
using Obleza.Services;
using Obleza.ViewModels.UserControls;
using Serilog;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.Base
{
    /// <summary>
    /// ItemSaved is filled from the Shell navigation query parameter of the same name when this
    /// page is the navigation target.
    /// </summary>
    [QueryProperty(nameof(ItemSaved), nameof(ItemSaved))]
    public class ItemsViewModelBase: ViewModelBase
    {
        #region Private

        private ICommand _loadItemsCommand;
        private ICommand _addItemCommand;
        private ICommand _editItemCommand;
        private ICommand _deleteItemCommand;

        private IModelBase _selectedItem;
        private ObservableRangeCollection<IItemDisplayBase> _items;
        /// <summary>
        /// Subclasses set this field, and GetEditionPage maps it to the route used by both add and
        /// edit.
        /// </summary>
        protected ItemType _itemType;
        private bool _isItemsEmpty;
        private bool _isAccountSet;

        #endregion

        #region Public

        public override double? BottomMargin => 0;

        public string ItemSaved { get; set; }

        public AccountSelectorViewModel AccountSelector
        {
            get
            {
                return GlobalData.AccountSelector;
            }
        }

        public bool IsAccountSet
        {
            get { return _isAccountSet; }
            set { SetProperty(ref _isAccountSet, value); }
        }

        public bool IsItemsEmpty
        {
            get { return _isItemsEmpty; }
            set { SetProperty(ref _isItemsEmpty, value); }
        }

        /// <summary>
        /// Resolved from DependencyService on every access rather than cached.
        /// </summary>
        public IDataStore<IModelBase> DataStore => DependencyService.Get<IDataStore<IModelBase>>();

        public ObservableRangeCollection<IItemDisplayBase> Items
        {
            get { return _items; }
            // IsItemsEmpty is recomputed only when the collection reference is replaced, so adding
            // to or clearing the existing collection does not update it.
            set { SetProperty(ref _items, value); IsItemsEmpty = (Items == null || Items.Count == 0); }
        }

        /// <summary>
        /// Each command is created on first access and the same instance is returned afterwards.
        /// </summary>
        public ICommand AddItemCommand { get { return _addItemCommand ?? (_addItemCommand = new AsyncCommand(DoAddItem)); } }
        public ICommand EditCommand { get { return _editItemCommand ?? (_editItemCommand = new AsyncCommand<IItemDisplayBase>(DoEditItem)); } }
        public ICommand DeleteCommand { get { return _deleteItemCommand ?? (_deleteItemCommand = new AsyncCommand<IItemDisplayBase>(DoDeleteItem)); } }

        #endregion

        #region Actions

        #region Add

        protected virtual async Task DoAddItem()
        {
            IsBusy = true;

            // Awaiting a short delay after setting IsBusy lets the UI loop run before the ad and
            // the navigation start.
            await Task.Delay(20);

            await ShowAds();

            // GetEditionPage returns an empty string for unmapped kinds. For example,
            // ItemType.Budget gives "BudgetEditionPage".
            string destinationPage = GetEditionPage(_itemType) ?? "";
            await Shell.Current.GoToAsync(destinationPage);
        }

        #endregion

        #region Edit

        protected virtual async Task DoEditItem(IItemDisplayBase item)
        {
            IsBusy = true;

            await Task.Delay(20);
            // Prepare items to edit
            string destinationPage = $"{GetEditionPage(_itemType)}?ItemId={item.Id}";
            // The item id is passed as the ItemId query parameter. For example, id 5 with
            // _itemType Category gives "CategoryEditionPage?ItemId=5".
            await Shell.Current.GoToAsync(destinationPage);
        }

        #endregion

        #region Delete

        protected virtual async Task DoDeleteItem(IItemDisplayBase item)
        {
            IsBusy = true;

            await Task.Delay(20);

            try
            {
                // Deletion happens only when the user picks Yes. Any exception from the alert, the
                // delete or the reload is logged by message only and swallowed, and finally clears
                // IsBusy on every path, including No.
                var deleteItemResult = await Application.Current.MainPage.DisplayAlert(AppResources.DeleteItemsString,
                    AppResources.DeleteMessageString,
                    AppResources.YesString,
                    AppResources.NoString);

                if (deleteItemResult)
                {

                    // The delete uses the item's own ItemType, not _itemType.
                    await GlobalData.DatabaseService.DeleteItem(item.Id, item.ItemType);

                    await LoadData();

                    // Notify change
                    // The sender is the database service, not this view model, so every list
                    // screen subscribed with a DatabaseService sender reloads, this one included,
                    // even though LoadData already ran just above.
                    MessagingCenter.Send(GlobalData.DatabaseService, "DataUpdated", new DataUpdatedMessage());
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        #endregion

        /// <summary>
        /// The base version only refreshes IsAccountSet and completes synchronously. Overrides that
        /// fill Items should still keep IsAccountSet current.
        /// </summary>
        protected virtual Task LoadData()
        {
            IsAccountSet = GlobalData.AccountSelector != null && GlobalData.AccountSelector.IsAccountSet;
            return Task.FromResult(true);
        }

        /// <summary>
        /// Maps each item kind to its Shell route name. Any kind not listed here yields an empty
        /// string.
        /// </summary>
        private string GetEditionPage(ItemType itemType)
        {
            string destinationPage = string.Empty;
            switch (itemType)
            {
                case ItemType.Account:
                    destinationPage = "AccountEditionPage";
                    break;
                case ItemType.Category:
                    destinationPage = "CategoryEditionPage";
                    break;
                case ItemType.Budget:
                    destinationPage = "BudgetEditionPage";
                    break;
                case ItemType.Loan:
                    destinationPage = "LoanEditionPage";
                    break;
                case ItemType.Recurring:
                    destinationPage = "RecurringEditionPage";
                    break;
                case ItemType.Transaction:
                    destinationPage = "TransactionEditionPage";
                    break;
                default:
                    break;
            }

            return destinationPage;
        }


        #endregion

        #region Event Handlers

        public override async Task Initialize()
        {
            await base.Initialize();

            if (Device.RuntimePlatform == Device.UWP)
            {
                await System.Threading.Tasks.Task.Delay(10);
            }

            if (GlobalData.AccountSelector != null)
            {
                await GlobalData.AccountSelector.Initialize();
                // The handler is attached only if a selector exists at this point. Finalize
                // detaches it under the same check and also hides the selector.
                GlobalData.AccountSelector.PropertyChanged += AccountSelectorViewModel_PropertyChanged;
            }

            // The subscription is keyed to this instance and to a DatabaseService sender, so
            // messages sent with any other sender type are not received.
            MessagingCenter.Subscribe<DatabaseService, DataUpdatedMessage>(this, "DataUpdated", OnDataUpdate);
            await LoadData();
        }

        public override async Task Finalize()
        {
            await base.Finalize();

            if (GlobalData.AccountSelector != null)
            {
                GlobalData.AccountSelector.PropertyChanged -= AccountSelectorViewModel_PropertyChanged;
                GlobalData.AccountSelector.ShowAccountSelector = false;
            }

            MessagingCenter.Unsubscribe<DatabaseService, DataUpdatedMessage>(this, "DataUpdated");
        }

        /// <summary>
        /// This handler is async void because MessagingCenter callbacks return void. Exceptions
        /// from LoadData here are not caught by any try block in this class.
        /// </summary>
        private async void OnDataUpdate(DatabaseService sender, DataUpdatedMessage message)
        {
            await LoadData();
        }

        private async void AccountSelectorViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of the selected account triggers a reload, and other selector property
            // changes are ignored.
            if (e.PropertyName == nameof(AccountSelector.Account))
            {
                IsBusy = true;
                await System.Threading.Tasks.Task.Delay(20);

                await LoadData();

                IsBusy = false;
            }
        }
        #endregion
    }
}
