/*
 * Shows the built-in and stored images for either accounts or categories and sends the tapped
 * image's index back to the previous Shell page. The IsAccount query value picks which image set
 * LoadData lists and which kind of image DoAddItem saves. Category images with index 60 to 80 form
 * a purchasable pack, and choosing one while it is unowned starts that purchase first. Adding an
 * image needs the custom images pack and then follows the pick, size check, save,
 * PopulateGlobalImages and LoadData sequence.
 */
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.ObjectModel;
using Obleza.Converters;
using Xamarin.CommunityToolkit.Extensions;

namespace Obleza.ViewModels.Selection
{
    /// <summary>
    /// Fills IsAccount from the navigation query parameter of the same name.
    /// </summary>
    [QueryProperty(nameof(IsAccount), nameof(IsAccount))]
    public class ImageSelectionViewModel : ItemsViewModelBase
    {
        private ICommand _selectedCommand;
        private bool _isLegendVisible;

        /// <summary>
        /// A non-empty value switches the page to account images; null or empty means category
        /// images.
        /// </summary>
        public string IsAccount { get; set; }

        protected override string PageName => "Images";

        public ImageSelectionViewModel()
        {
            _itemType = ItemType.Image;
        }
        
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICommand SelectedCommand => _selectedCommand ?? (_selectedCommand = new AsyncCommand<ImageItemViewModel>(OnSelected));
        
        private async Task OnSelected(ImageItemViewModel image)
        {
            if (image != null)
            {
                IsBusy = true;
                // Yields briefly after raising IsBusy before the selection work continues.
                await Task.Delay(20);

                var canSelect = true;

                //if the image needs to be purcharsed, do that now.
                if (image.RequiresPurchase && !IsCategoryPack1Purchased)
                {
                    // Purchase result false stops the selection, leaving the user on this page.
                    var result = await GlobalData.InAppPurchaseService.PurchasePack1Async();
                    //if the purchase fails, do not continue.
                    if (!result) { canSelect = false; }
                }
                
                if (canSelect)
                {
                    // ".." navigates back one level and passes the chosen index as the
                    // SelectedImageIndex query parameter; Items is cleared first.
                    string uri = $"..?SelectedImageIndex={image.ImageIndex}";
                    Items = null;
                    await Shell.Current.GoToAsync(uri);
                }
                
                // Reached after navigation or a failed purchase, so busy is cleared in both cases.
                IsBusy = false;
            }
        }

        protected override async Task DoAddItem()
        {
            IsBusy = true;
            await Task.Delay(20);
            
            //if account is not purchased, give user chance to purchase.
            if (!IsCustomImagesPackPurchased)
            {
                // Gives the user a chance to buy; the ownership flag is checked again afterwards
                // because the purchase may fail or be declined.
                await DoPurchaseCustomImages();
            }

            //proceed if account is purchased.
            if (IsCustomImagesPackPurchased)
            {
                FileResult fileData = null;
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



                // Stays empty unless a file was picked, and is stored as the image format.
                string fileType = string.Empty;
                if (fileData != null)
                {
                    fileType = fileData.ContentType;
                    try
                    {
                        var shouldAdd = true;
                        var image = new ImageItem();
                        var imageData = await fileData.OpenReadAsync();
                        // Same 120 KB check as account images: 123,904 bytes or more triggers the
                        // confirmation dialog.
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
                            image.ImageData = await ImagesHelper.ReadImageDataAsync(imageData);
                            // The index comes from the account sequence whenever IsAccount is
                            // non-null, otherwise from the category sequence.
                            image.ImageIndex = await GetNextImageIndex(IsAccount != null);
                            image.ImageFormat = fileType;
                            image.IsAccountImage = !string.IsNullOrEmpty(IsAccount);
                            await GlobalData.ImageDatabaseService.AddItemAsync(image);
                            await GlobalData.ImageDatabaseService.PopulateGlobalImages();
                            await LoadData();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex.Message);
                    }
                    finally
                    {
                        // Busy is cleared after success or a logged failure; the two else branches
                        // clear it when the picker is cancelled or the pack remains unowned.
                        IsBusy = false;
                    }
                }
                else { IsBusy = false; }
            }
            else { IsBusy = false; }
        }
        
        public bool IsLegendVisible
        {
            get => _isLegendVisible;
            set => SetProperty(ref _isLegendVisible, value);
        }

        protected override async Task LoadData()
        {
            await base.LoadData();

            var imageList = new List<ImageItem>();
            IEnumerable<ImageItemViewModel> result = null;
            
            // Account mode lists account images; otherwise category images are listed.
            if (!string.IsNullOrEmpty(IsAccount))
            {
                foreach (var image in ImagesHelper.AccountImagesDictionary)
                {
                    // Built-in entries with key 0 or below are left out, while stored images below
                    // are added without that filter.
                    if (image.Key > 0)
                    {
                        imageList.Add(new ImageItem { ImageIndex = image.Key });
                    }
                }

                if (GlobalData.AccountImages != null)
                {
                    foreach (var image in GlobalData.AccountImages)
                    {
                        imageList.Add(new ImageItem { ImageIndex = image.Key });
                    }
                }

                var imageConverter = new AccountImageIndexToImageSourceConverter();
                // Account images carry no purchase requirement or pack name.
                result = imageList.Select(a => new ImageItemViewModel { ImageIndex = a.ImageIndex, Image = (ImageSource)imageConverter.Convert(a.ImageIndex, typeof(int), null, System.Globalization.CultureInfo.CurrentCulture) });
            }
            else
            {
                foreach (var image in ImagesHelper.CategoryImagesDictionary)
                {
                    if (image.Key > 0)
                    {
                        imageList.Add(new ImageItem { ImageIndex = image.Key });
                    }
                }

                if (GlobalData.CategoryImages != null)
                {
                    foreach (var image in GlobalData.CategoryImages)
                    {
                        imageList.Add(new ImageItem { ImageIndex = image.Key });
                    }
                }

                var imageConverter = new CategoryImageIndexToImageSourceConverter();
                result = imageList.Select(a => new ImageItemViewModel 
                { ImageIndex = a.ImageIndex, 
                    Image = (ImageSource)imageConverter.Convert(a.ImageIndex, typeof(int), null, System.Globalization.CultureInfo.CurrentCulture),
                    RequiresPurchase = a.ImageIndex >= 60 && a.ImageIndex < 81 && !IsCategoryPack1Purchased,
                    PackName = a.ImageIndex >= 60 && a.ImageIndex < 81 ? "Pack 1" : string.Empty});
            }
            // The legend shows only in category mode while the category pack is unowned.
            IsLegendVisible = string.IsNullOrEmpty(IsAccount) && !IsCategoryPack1Purchased;
            // Copying into the collection runs the lazy projection above.
            Items = new ObservableRangeCollection<IItemDisplayBase>(result);
        }
        
         /// <summary>
         /// Returns the stored sequence's next index, or the built-in count plus one when nothing
         /// is stored: with 20 built-in category images the first custom one gets 21.
         /// </summary>
         private async Task<int> GetNextImageIndex(bool isAccount)
        {
            int? result = null;
            if (isAccount)
            {
                result = await GlobalData.ImageDatabaseService.GetNextAccountImageIndex();
                //if database has no images, default to after default images.
                if (!result.HasValue) { result = ImagesHelper.AccountImagesDictionary.Count + 1; }
            }
            else
            {
                result = await GlobalData.ImageDatabaseService.GetNextCategoryImageIndex();
                //if database has no images, default to after default images.
                if (!result.HasValue) { result = ImagesHelper.CategoryImagesDictionary.Count + 1; }
            }
            return result.Value;

        }
    }
}
