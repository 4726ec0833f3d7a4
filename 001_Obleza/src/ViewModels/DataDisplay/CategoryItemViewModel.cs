/*
 * Holds the bindable display state for one transaction category in a parent-child tree. Notifying
 * properties go through SetProperty. GroupName and OrderName are computed on each read from
 * IsParentCategory, the name and the parent's name, so that a parent and its children can be
 * grouped and ordered together.
 */
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.ObjectModel;

namespace Obleza.ViewModels.DataDisplay
{
    public class CategoryItemViewModel : ObservableObject, IItemDisplayBase
    {
        private bool _isSynced;

        private string _name;

        private int _imageIndex;

        private ImageSource _image;

        private bool _isParentCategory;

        private TransactionType _transactionType;

        private bool _isSelected;

        private int? _parentCategoryId;

        private int _accountId;

        private bool _isDeleted;

        private bool _isActive;

        private bool _isFavorite;

        private string _parentCategoryName;

        private bool _isRecent;

        public int Id { get; set; }

        public ItemType ItemType => ItemType.Category;

        /// <summary>
        /// UseCount and Id are plain auto-properties and raise no change notification.
        /// </summary>
        public int UseCount { get; set; }

        public int AccountId
        {
            get => _accountId;
            set => SetProperty(ref _accountId, value);
        }

        public bool IsRecent
        {
            get => _isRecent;
            set => SetProperty(ref _isRecent, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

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

        /// <summary>
        /// ParentCategoryId is a nullable parent link, and IsParentCategory is a separate flag;
        /// nothing here keeps the two in agreement.
        /// </summary>
        public int? ParentCategoryId
        {
            get => _parentCategoryId;
            set => SetProperty(ref _parentCategoryId, value);
        }

        public bool IsDeleted
        {
            get => _isDeleted;
            set => SetProperty(ref _isDeleted, value);
        }

        public bool IsActive
        {
            get => _isActive;
            set => SetProperty(ref _isActive, value);
        }

        public bool IsFavorite
        {
            get => _isFavorite;
            set => SetProperty(ref _isFavorite, value);
        }

        /// <summary>
        /// A parent is grouped under its own name and a child under ParentCategoryName, so both
        /// land in the same group when ParentCategoryName matches the parent's Name. Because
        /// GroupName is computed, it raises no PropertyChanged when Name, ParentCategoryName or
        /// IsParentCategory change, so bound views keep the old value until refreshed.
        /// </summary>
        public string GroupName => IsParentCategory ? _name : _parentCategoryName;

        /// <summary>
        /// A parent yields the key "0", which sorts before names starting with a letter. Within a
        /// group, the parent therefore comes first and its children follow in name order.
        /// </summary>
        public string OrderName => IsParentCategory ? "0" : _name;

        public string ParentCategoryName
        {
            get => _parentCategoryName;
            set => SetProperty(ref _parentCategoryName, value);
        }
    }
}
