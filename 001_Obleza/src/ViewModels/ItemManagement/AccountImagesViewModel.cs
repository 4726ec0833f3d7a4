/*
 * Lists the stored account images for management, with each image's picture, size, the accounts
 * that use it and its sync state, and lets the user add, replace or delete images. LoadData reads
 * images and accounts from the database services, turns each image into an ImageItemViewModel and
 * sets Items together with the pending-sync and legend flags. Each add, edit or delete writes
 * through GlobalData.ImageDatabaseService, then calls PopulateGlobalImages and LoadData, so the
 * shown list is rebuilt from stored data. Failures while reading or saving are logged through
 * Serilog rather than rethrown.
 */
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Obleza.Converters;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Obleza.Views.ItemManagement;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.ObjectModel;
using Obleza.Resources;

namespace Obleza.ViewModels.ItemManagement
{
    /// <summary>
    /// Item type, page name and nav-bar flag are supplied to ItemsViewModelBase through the
    /// overrides and the constructor below.
    /// </summary>
    public class AccountImagesViewModel : ItemsViewModelBase
    {
        #region headers
        private bool _isLegendVisible;
        /// <summary>
        /// True when at least one listed image has not been synced yet; recomputed on every
        /// LoadData.
        /// </summary>
        private bool _isAnySyncPending;
        #endregion

        #region creation/loading

        protected override string PageName => "AccountImages";

        public override bool ConsiderNavBar => true;

        public AccountImagesViewModel()
        {
            // Set here so the base view model knows which kind of item this page manages.
            _itemType = ItemType.Image;
        }

        public bool IsLegendVisible
        {
            get => _isLegendVisible;
            set => SetProperty(ref _isLegendVisible, value);
        }

        public bool IsAnySyncPending
        {
            get { return _isAnySyncPending; }
            set => SetProperty(ref _isAnySyncPending, value);
        }

        protected override async Task LoadData()
        {
            await base.LoadData();

            // The pack price is looked up only while the custom images pack is unowned.
            if (!IsCustomImagesPackPurchased) { PackPrice = GlobalData.GetItemPrice(InAppPurchaseItem.CustomImages); }

            IEnumerable<ImageItemViewModel> result = null;

            //get all account images
            var images = await GlobalData.ImageDatabaseService.GetAccountImages();

            //get all accounts
            var accounts = await GlobalData.DatabaseService.GetAccounts(true);

            var imageConverter = new AccountImageIndexToImageSourceConverter();
            // Select is lazy; the projection runs when the ObservableRangeCollection below copies
            // it, and GetUsedAccounts scans every account once per image.
            result = images.Select(a => new ImageItemViewModel
            {
                ImageIndex = a.ImageIndex,
                Image = (ImageSource)imageConverter.Convert(a.ImageIndex, typeof(int), null, System.Globalization.CultureInfo.CurrentCulture),
                UsedInItems = GetUsedAccounts(a.ImageIndex, accounts),
                FileSize = GetFileSize(a.ImageData),
                IsSynced = a.IsSynced
            });
            Items = new ObservableRangeCollection<IItemDisplayBase>(result);
            // The legend is shown exactly when some image is still waiting to sync.
            IsAnySyncPending = Items != null && Items.Any(t => !t.IsSynced);
            IsLegendVisible = IsAnySyncPending;
        }

        protected override async Task DoAddItem()
        {
            FileResult fileData = null;

            // On UWP a file picker limited by the UWP entry to .png and .svg is used; every other
            // platform uses the photo picker, so the other dictionary entries take no effect here.
            if (Device.RuntimePlatform == "UWP")
            {
                var customFileType = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>()
                {
                    { DevicePlatform.iOS, new[] { "UTType.Image" } },
                    { DevicePlatform.Android, new[] { "application/png", "application/svg" } },
                    { DevicePlatform.UWP, new[] { ".png", ".svg" } },
                    { DevicePlatform.Tizen, new[] { "*/*" } },
                    { DevicePlatform.macOS, new[] { "png", "svg" } }
                });

                fileData = await FilePicker.PickAsync(new PickOptions { FileTypes = customFileType, PickerTitle = AppResources.SelectImageString });
            }
            else
            {
                fileData = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = AppResources.SelectImageString
                });
            }

            // A cancelled picker yields null and nothing is added.
            if (fileData == null) { return; }

            var fileType = fileData.ContentType;
            try
            {
                var shouldAdd = true;
                var image = new ImageItem();
                var imageData = await fileData.OpenReadAsync();

                // Integer division in KB: 123,903 bytes gives 120 and passes silently, while
                // 123,904 bytes gives 121 and asks for confirmation.
                if ((imageData.Length / 1024) > 120)
                {
                    if (!await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(
                                AppResources.ImageSizeWarningString,
                                AppResources.LargeImageSizeWarningMessageString,
                                AppResources.YesString, AppResources.NoString))
                    {
                        shouldAdd = false;
                    }
                }

                //Proceed only if size is allowable, or user OK'ed it.
                if (shouldAdd)
                {
                    // Image bytes are read before an index is allocated, so a read failure skips
                    // the insert and is logged below.
                    image.ImageData = await ImagesHelper.ReadImageDataAsync(imageData);
                    image.ImageIndex = await GetNextImageIndex();
                    image.ImageFormat = fileType;
                    image.IsAccountImage = true;
                    await GlobalData.ImageDatabaseService.AddItemAsync(image);
                    // The in-memory image set is refreshed before LoadData rebuilds the list from
                    // the database.
                    await GlobalData.ImageDatabaseService.PopulateGlobalImages();
                    await LoadData();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
        }

        protected override async Task DoEditItem(IItemDisplayBase item)
        {
            //user must pick a file
            FileResult fileData = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
            {
                Title = AppResources.SelectImageString
            });

            if (fileData == null) { return; }

            try
            {
                var imageVm = item as ImageItemViewModel;

                if (imageVm != null)
                {
                    //get original image entity from model
                    var image = await GlobalData.ImageDatabaseService.GetImageAsync(imageVm.ImageIndex, true) as ImageItem;

                    //open the file for reading
                    var imageData = await fileData.OpenReadAsync();
                    // Only the bytes are replaced; the index stays the same, so accounts pointing
                    // at it keep their reference.
                    image.ImageData = await ImagesHelper.ReadImageDataAsync(imageData);

                    //update sync flag
                    image.IsSynced = false;

                    await GlobalData.ImageDatabaseService.UpdateItemAsync(image);
                    await GlobalData.ImageDatabaseService.PopulateGlobalImages();
                    await LoadData();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
        }

        protected override async Task DoDeleteItem(IItemDisplayBase item)
        {
            ImageItemViewModel image = item as ImageItemViewModel;

            if (image != null)
            {
                // Busy is raised before the confirmation dialog and cleared below whether the user
                // declines, the delete succeeds or it fails.
                IsBusy = true;

                if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.DeleteItemsString, AppResources.DeleteMessageString, AppResources.YesString, AppResources.NoString))
                {
                    try
                    {
                        await GlobalData.ImageDatabaseService.DeleteImage(image.ImageIndex, true);
                        await GlobalData.ImageDatabaseService.PopulateGlobalImages();
                        await LoadData();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex.Message);
                    }
                }
                IsBusy = false;
            }
        }

        private string GetFileSize(byte[] imageData)
        {
            long dataLength = 0;
            if (imageData != null) { dataLength = imageData.Length; }
            // Whole kilobytes by integer division: 2,500 bytes gives "(2 kb)", and null data gives
            // "(0 kb)".
            return string.Format($"({(dataLength / 1024)} kb)");
        }

        private string GetUsedAccounts(int imageIndex, IEnumerable<AccountItem> accounts)
        {
            // Collects the names of accounts whose ImageIndex matches, joined with ", ".
            var imageAccounts = accounts.Where(a => a.ImageIndex == imageIndex);
            var result = string.Empty;

            foreach (var account in imageAccounts)
            {
                result += account.Name + ", ";
            }
            // Drops the trailing separator: "Bank, Mail, " becomes "Bank, Mail".
            if (result.EndsWith(", ")) { result = result.Substring(0, result.Length - 2); }
            // An image used by no account shows the localized "none" text.
            if (string.IsNullOrEmpty(result)) { result = AppResources.NoneString; }
            return result;
        }

        private async Task<int> GetNextImageIndex()
        {
            int? result = null;
            // The database service returns null when it has no stored account image index to
            // continue from.
            result = await GlobalData.ImageDatabaseService.GetNextAccountImageIndex();
            //if database has no images, default to after default images.
            if (!result.HasValue) { result = ImagesHelper.AccountImagesDictionary.Count + 1; }

            // With 10 built-in account images and no stored ones, the first added image gets index
            // 11.
            return result.Value;
        }

        #endregion
    }
}
