/*
 * Holds the bindable state of one account entry for display. IsSynced, Name and Image store into
 * private fields through SetProperty, which raises PropertyChanged only when the value actually
 * changes. Id is a plain auto-property, and ItemType is fixed to Account.
 */
using Obleza.Contracts.Enums;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.ObjectModel;
using Obleza.Contracts.Interfaces;

namespace Obleza.ViewModels.DataDisplay
{
    public class AccountBalanceViewModel : ObservableObject, IItemDisplayBase
    {
        private bool _isSynced;

        private string _name;

        private ImageSource _image;

        public int Id { get; set; }

        public ItemType ItemType => ItemType.Account;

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
    }
}
