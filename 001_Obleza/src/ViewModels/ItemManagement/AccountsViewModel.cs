/*
 * Builds the accounts list page model: after the base load it reads the accounts from the database
 * service, wraps them as item view models and groups them by AccountType for display. LoadData
 * caches the wrapped accounts in _accounts, which DoToggleIsDefault later searches, so the toggle
 * command relies on a prior load. Deleting the global active account makes the page re-read the
 * active account. The default flag is moved between accounts both in the database and on the
 * cached view models.
 */
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Obleza.Contracts.Messages;
using Obleza.Views;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using System.Windows.Input;
using Obleza.Helpers.ModelHelpers;
using Obleza.Contracts.Interfaces;
using Xamarin.CommunityToolkit.UI.Views;
using Obleza.Contracts;

namespace Obleza.ViewModels.ItemManagement
{
    public class AccountsViewModel : ItemsViewModelBase
    {
        private bool _isAnySyncPending;
        private ObservableRangeCollection<Grouping<AccountType, AccountItemViewModel>> _accountGroups;
        private IEnumerable<AccountItemViewModel> _accounts;

        protected override string PageName => "Accounts";
        public override bool ConsiderNavBar => true;

        public AccountsViewModel()
            : base()
        {
            _itemType = ItemType.Account;
        }

        public ObservableRangeCollection<Grouping<AccountType, AccountItemViewModel>> AccountGroups
        {
            get => _accountGroups;
            set => SetProperty(ref _accountGroups, value);
        }

        public bool IsAnySyncPending
        {
            get => _isAnySyncPending;
            set => SetProperty(ref _isAnySyncPending, value);
        }

        protected override async Task LoadData()
        {
            await base.LoadData();
            // The base load runs first; accounts are then wrapped as view models with
            // populateAmounts set to true.
            _accounts = await AccountsHelper.GetAccountViewModels(await GlobalData.DatabaseService.GetAccounts(false), populateAmounts: true);
            AccountGroups = await GetAccountGroups(_accounts);
            IsAnySyncPending = _accounts != null && _accounts.Any(a => !a.IsSynced);
            // A null list and an empty list both mark the page as empty.
            IsItemsEmpty = (_accounts == null || _accounts.Count() == 0);
        }

        /// <summary>
        /// Returns an empty collection, never null, when accounts is null; otherwise the result
        /// holds one group per distinct AccountType, each keyed by that type.
        /// </summary>
        private async Task<ObservableRangeCollection<Grouping<AccountType, AccountItemViewModel>>> GetAccountGroups(IEnumerable<AccountItemViewModel> accounts)
        {
            var items = new ObservableRangeCollection<Grouping<AccountType, AccountItemViewModel>>();
            if (accounts != null)
            {
                // Grouping and sorting run on a thread-pool thread; the lambda reassigns the
                // captured items variable, which is read only after the await completes.
                await Task.Run(() =>
                {
                    var accountTypeGroups = accounts.GroupBy(account => account.AccountType).Select(accountTypeGroup => new Grouping<AccountType, AccountItemViewModel>(accountTypeGroup.Key, accountTypeGroup));
                    // On UWP the groups are sorted by descending AccountType value and on other
                    // platforms ascending, so the same accounts list in opposite order.
                    if (Device.RuntimePlatform == Device.UWP)
                        items = new ObservableRangeCollection<Grouping<AccountType, AccountItemViewModel>>(accountTypeGroups.OrderByDescending(s => s.Key));
                    else
                        items = new ObservableRangeCollection<Grouping<AccountType, AccountItemViewModel>>(accountTypeGroups.OrderBy(s => s.Key));
                });
            }
            return items;
        }

        protected override async Task DoDeleteItem(IItemDisplayBase item)
        {
            await base.DoDeleteItem(item);
            // The active account is replaced only when the deleted item was that account, by
            // whatever the database service now reports as active.
            if (GlobalData.ActiveAccount != null && GlobalData.ActiveAccount.Id == item.Id)
            {
                GlobalData.ActiveAccount = await GlobalData.DatabaseService.GetActiveAccount();
            }
        }

        private ICommand _toggleIsDefaultCommand;
        /// <summary>
        /// Created once on first access; allowsMultipleExecutions lets a new toggle start while an
        /// earlier one is still awaiting the database.
        /// </summary>
        public ICommand ToggleIsDefaultCommand =>
            _toggleIsDefaultCommand ?? (_toggleIsDefaultCommand = new AsyncCommand<AccountItemViewModel>(DoToggleIsDefault, allowsMultipleExecutions: true));

        /// <summary>
        /// Clears the first account marked default, then marks the given one. Toggling the current
        /// default clears and resets it, so it stays default; a null account only clears the old
        /// default.
        /// </summary>
        private async Task DoToggleIsDefault(AccountItemViewModel account)
        {
            // Get current default account
            var actualDefault = _accounts.FirstOrDefault(a => a.IsDefault);

            // Remove IsDefault flag from previous default account
            if (actualDefault != null)
            {
                var defaultAccountItem = await GlobalData.DatabaseService.GetItemAsync(actualDefault.Id, ItemType.Account) as AccountItem;
                // If the stored record is not found, only the displayed flag on the view model is
                // cleared.
                if(defaultAccountItem != null)
                {
                    defaultAccountItem.IsDefault = false;
                    await GlobalData.DatabaseService.UpdateItemAsync(defaultAccountItem);
                }
                actualDefault.IsDefault = false;
            }

            // Update IsDefault flag
            if (account != null)
            {
                var accountItem = await GlobalData.DatabaseService.GetItemAsync(account.Id, ItemType.Account) as AccountItem;
                accountItem.IsDefault = true;
                await GlobalData.DatabaseService.UpdateItemAsync(accountItem);
                account.IsDefault = true;
            }
        }
    }
}
