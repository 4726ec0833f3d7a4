/*
 * Manages the account picker: it loads accounts from the database into a bindable list, opens and
 * closes the selector, and applies the user's pick. The chosen account is mirrored into
 * GlobalData.ActiveAccount so other code sees it. Initialize must run before the list is shown. It
 * appends a synthetic Add entry with Id -1 that navigates to the account edition route instead of
 * being selected.
 */
using Obleza.Converters;
using Obleza.Helpers;
using Obleza.ViewModels.DataDisplay;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Obleza.ViewModels.UserControls
{
    public class AccountSelectorViewModel : ObservableObject
    {
        ObservableRangeCollection<AccountItemViewModel> _accounts;
        bool _showAccountSelector;
        ICommand _selectAccountCommand, _closeSelectAccountCommand, setSelectedAccountCommand;
        AccountItemViewModel _account;

        public ObservableRangeCollection<AccountItemViewModel> Accounts
        {
            get { return _accounts; }
            set
            {
                SetProperty(ref _accounts, value);
            }
        }
        public bool ShowAccountSelector
        {
            get { return _showAccountSelector; }
            set
            {
                SetProperty(ref _showAccountSelector, value);
            }
        }

        public ICommand SelectAccountCommand => _selectAccountCommand
            ?? (_selectAccountCommand = new Command(DoSelectAccount));
        void DoSelectAccount()
        {
            ShowAccountSelector = true;
        }

        public ICommand CloseSelectAccountCommand =>
            _closeSelectAccountCommand
            ?? (_closeSelectAccountCommand = new Command(DoCloseSelectAccount));
        void DoCloseSelectAccount()
        {
            ShowAccountSelector = false;
        }

        public ICommand SetSelectedAccountCommand =>
            setSelectedAccountCommand
            ?? (setSelectedAccountCommand = new Command<AccountItemViewModel>(DoSetSelectedAccount));

        async void DoSetSelectedAccount(AccountItemViewModel account)
        {
            // The selector closes for every choice. Ids above zero are real accounts, -1 is the
            // Add entry, and any other Id, such as 0, clears the selection.
            ShowAccountSelector = false;
            if (account.Id > 0)
            {
                Account = account;
            }
            else if (account.Id == -1)
            {
                string route = "AccountEditionPage";
                await Shell.Current.GoToAsync(route);
            }
            else
            {
                Account = null;
            }
        }

        public AccountItemViewModel Account
        {
            get => _account;
            set
            {
                SetProperty(ref _account, value);
                // Setting the account, including setting it to null, writes it through to
                // GlobalData and refreshes IsAccountSet.
                GlobalData.ActiveAccount = _account;
                OnPropertyChanged(nameof(IsAccountSet));
            }
        }

        /// <summary>
        /// This is false for null and for any placeholder with an Id of 0 or below.
        /// </summary>
        public bool IsAccountSet => _account != null && _account.Id > 0;

        public async Task Initialize()
        {
            // Starts from the globally active account; assigning it writes the same value back to
            // GlobalData.
            Account = GlobalData.ActiveAccount;
            var accounts = await GlobalData.DatabaseService.GetAccounts(false);
            var imageConverter = new AccountImageIndexToImageSourceConverter();
            var vms = accounts.Select(a => new AccountItemViewModel
            {
                Id = a.Id,
                Name = a.Name,
                Image = (ImageSource)imageConverter.Convert(a.ImageIndex, typeof(int), null, System.Globalization.CultureInfo.CurrentCulture)
            });
            Accounts = new ObservableRangeCollection<AccountItemViewModel>(vms);
            var itemVm = new AccountItemViewModel
            {
                Id = -1,
                Name = Resources.AppResources.AddString,
                Image = "resource://Obleza.Resources.Images.Buttons.add.svg"
            };
            // The Add entry is appended last, so with accounts 3 and 7 the list reads 3, 7, then
            // -1 for Add.
            Accounts.Add(itemVm);
        }
    }
}
