/*
 * Holds the bindable state for one selectable category row, as an ObservableObject with the
 * IItemDisplayBase members. Each notifying property stores into its backing field through
 * SetProperty, so bound views refresh only on real changes. ToggleSelectedCommand flips
 * IsSelected, and that change in turn notifies any binding on it.
 */
using Obleza.Contracts.Enums;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.ObjectModel;
using Obleza.Contracts.Interfaces;

namespace Obleza.ViewModels.DataDisplay
{
    public class AccountCategoryViewModel : ObservableObject, IItemDisplayBase
    {
        private bool _isSynced;

        private string _name;

        private int _imageIndex;

        private ImageSource _image;

        private bool _isParentCategory;

        private TransactionType _transactionType;

        private bool _isSelected;

        public int Id { get; set; }

        public ItemType ItemType => ItemType.Account;

        /// <summary>
        /// ParentCategory is a plain auto-property, so assigning a new parent raises no change
        /// notification and a view bound to it will not refresh.
        /// </summary>
        public AccountCategoryViewModel ParentCategory { get; set; }

        private ICommand _toggleSelectedCommand;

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

        public int ImageIndex
        {
            get => _imageIndex;
            set => SetProperty(ref _imageIndex, value);
        }

        public ImageSource Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        public bool IsParentCategory
        {
            get => _isParentCategory;
            set => SetProperty(ref _isParentCategory, value);
        }

        public TransactionType TransactionType
        {
            get => _transactionType;
            set => SetProperty(ref _transactionType, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// The command is created on first read and cached in the field, so every binding gets the
        /// same Command instance.
        /// </summary>
        public ICommand ToggleSelectedCommand => _toggleSelectedCommand ?? (_toggleSelectedCommand = new Command(OnToggleSelected));

        /// <summary>
        /// The command parameter is ignored, and each execution inverts IsSelected whatever it is
        /// passed.
        /// </summary>
        private void OnToggleSelected(object sender)
        {
            this.IsSelected = !this.IsSelected;
        }
    }
}
