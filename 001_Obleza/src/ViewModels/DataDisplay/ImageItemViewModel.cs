/*
 * Holds the bindable display state for one selectable image: its source, where it is used, its
 * file size and the pack it belongs to. Notifying properties go through SetProperty. Id and
 * ImageIndex are plain auto-properties that raise no change notification.
 */
using Obleza.Contracts.Enums;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.ObjectModel;
using Obleza.Contracts.Interfaces;

namespace Obleza.ViewModels.DataDisplay
{
    public class ImageItemViewModel : ObservableObject, IItemDisplayBase
    {
        private bool _isSynced;

        private ImageSource _image;

        private string _usedInItems;

        private string _fileSize;

        private bool _requiresPurchase;

        private string _packName;

        private string _packCode;

        public int Id { get; set; }

        public ItemType ItemType => ItemType.Image;

        public int ImageIndex { get; set; }

        /// <summary>
        /// RequiresPurchase, PackName and PackCode are independent, and setting one does not update
        /// the others.
        /// </summary>
        public bool RequiresPurchase
        {
            get => _requiresPurchase;
            set => SetProperty(ref _requiresPurchase, value);
        }

        public string PackName
        {
            get => _packName;
            set => SetProperty(ref _packName, value);
        }

        public string PackCode
        {
            get => _packCode;
            set => SetProperty(ref _packCode, value);
        }

        public bool IsSynced
        {
            get => _isSynced;
            set => SetProperty(ref _isSynced, value);
        }

        public ImageSource Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        /// <summary>
        /// UsedInItems and FileSize are plain strings stored as given; this class does no counting
        /// or size formatting.
        /// </summary>
        public string UsedInItems
        {
            get => _usedInItems;
            set => SetProperty(ref _usedInItems, value);
        }

        public string FileSize
        {
            get => _fileSize;
            set => SetProperty(ref _fileSize, value);
        }
    }
}
