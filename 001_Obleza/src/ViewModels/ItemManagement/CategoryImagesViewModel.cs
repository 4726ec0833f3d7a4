/*
 * Lists the stored category images and lets the user add, replace or delete them. LoadData reads
 * every image and every category, then builds one row per image with its picture, the names of the
 * categories that use its index, its size in kilobytes and its sync state. Adding picks a file,
 * asks for confirmation above 120 KB, and stores the image under the next free index. Editing
 * replaces the bytes and marks the image unsynced, and deleting asks first. After each change the
 * global image set is repopulated and LoadData rebuilds the whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using Obleza.Converters;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.Resources;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.DataDisplay;
using Serilog;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using FileResult = Xamarin.Essentials.FileResult;

namespace Obleza.ViewModels.ItemManagement
{
    public class CategoryImagesViewModel : ItemsViewModelBase
    {
        /// <summary>
        /// Kept equal to IsAnySyncPending by LoadData, so the legend only appears when some row is
        /// unsynced.
        /// </summary>
        private bool _isLegendVisible;
        private bool _isAnySyncPending;
        protected override string PageName => "CategoryImages";

        public override bool ConsiderNavBar => true;
        public CategoryImagesViewModel()
        {
            // Sets the base class's item kind to images.
            _itemType = ItemType.Image;
        }

        public bool IsLegendVisible
        {
            get => _isLegendVisible;
            set => SetProperty(ref _isLegendVisible, value);
        }

        public bool IsAnySyncPending 
        {
            get => _isAnySyncPending;
            set => SetProperty(ref _isAnySyncPending, value);
        }

        protected override async Task LoadData()
        {
            await base.LoadData();

            // The pack price is only looked up while the custom images pack is not owned.
            if (!IsCustomImagesPackPurchased)
            {
                PackPrice = GlobalData.GetItemPrice(InAppPurchaseItem.CustomImages);
            }

            IEnumerable<ImageItemViewModel> imagesViewModels = null;

            var images = await GlobalData.ImageDatabaseService.GetCategoryImages();

            var categories = await GlobalData.DatabaseService.GetCategories(true);

            // Maps each ImageIndex to an ImageSource for display.
            var imageConverter = new CategoryImageIndexToImageSourceConverter();

            // The projection is lazy and only runs when the ObservableRangeCollection below copies
            // it, which yields one row per stored image.
            imagesViewModels = images.Select(a => new ImageItemViewModel
            {
                ImageIndex = a.ImageIndex,
                Image = (ImageSource)imageConverter.Convert(a.ImageIndex,
                    typeof(int), null, System.Globalization.CultureInfo.CurrentCulture),
                UsedInItems = GetUsedCategories(a.ImageIndex, categories),
                FileSize = GetFileSize(a.ImageData),
                IsSynced = a.IsSynced
            });

            Items = new ObservableRangeCollection<IItemDisplayBase>(imagesViewModels);

            // For example, three images with one unsynced make this true, so the legend is shown.
            IsAnySyncPending = Items != null && Items.Any(t => !t.IsSynced);
            IsLegendVisible = IsAnySyncPending;
        }

        protected override async Task DoAddItem()
        {
            FileResult fileData = null;

            // The file picker with a type filter runs only on UWP, so only its ".png"/".svg" entry
            // applies there. Other platforms use the photo picker.
            if (Xamarin.Forms.Device.RuntimePlatform == Device.UWP)
            {
                FilePickerFileType customFileType =
                    new FilePickerFileType(
                        new Dictionary<DevicePlatform, IEnumerable<string>>
                        {
                            { DevicePlatform.iOS, new[] { "UTType.Image" } }, // or general UTType values
                            { DevicePlatform.Android, new[] { "application/png","application/svg" } },
                            { DevicePlatform.UWP, new[] { ".png", ".svg" } },
                            { DevicePlatform.Tizen, new[] { "*/*" } },
                            { DevicePlatform.macOS, new[] { "png", "svg" } },
                        });

                fileData = await FilePicker.PickAsync(new PickOptions
                {
                    FileTypes = customFileType,
                    PickerTitle = AppResources.SelectImageString
                });
            }
            else
            {
                fileData = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = AppResources.SelectImageString
                });
            }

            // A null result means the user picked nothing, so nothing is stored.
            if (fileData == null)
                return;

            // The picked file's content type is saved as the image format.
            var fileType = fileData.ContentType;
            try
            {
                bool shouldAdd = true;

                ImageItem image = new ImageItem();

                var imageData = await fileData.OpenReadAsync();

                // Integer division in KB: 123,903 bytes gives 120 and passes silently, while
                // 123,904 bytes gives 121 and triggers the prompt.
                if ((imageData.Length / 1024) > 120)
                {
                    var result = await Application.Current.MainPage.DisplayAlert(AppResources.ImageSizeWarningString, AppResources.LargeImageSizeWarningMessageString,
                        AppResources.YesString, AppResources.NoString);

                    // Answering No skips storing, and nothing is written.
                    if (!result)
                    {
                        shouldAdd = false;
                    }
                }
                
                if (shouldAdd)
                {
                    image.ImageData = await ImagesHelper.ReadImageDataAsync(imageData);

                    image.ImageIndex = await GetNextImageIndex();

                    image.ImageFormat = fileType;

                    image.IsAccountImage = false;

                    // The image is stored first, then the global image set is refreshed, then
                    // LoadData rebuilds the rows from the database.
                    await GlobalData.ImageDatabaseService.AddItemAsync(image);
                    await GlobalData.ImageDatabaseService.PopulateGlobalImages();
                    await LoadData();
                }

            }
            catch (Exception ex)
            {
                // Only the exception message is logged. The user sees no error and the list is not
                // reloaded.
                Log.Error(ex.Message);
            }
        }

        protected override async Task DoEditItem(IItemDisplayBase item)
        {
            // Replacement always uses the photo picker, whatever the platform.
            FileResult fileData = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
            {
                Title = AppResources.SelectImageString
            });

            if (fileData == null)
                return;

            try
            {
                ImageItemViewModel vm = item as ImageItemViewModel;
                if (vm is not null)
                {
                    // The stored record is fetched by the row's index, and only its bytes are
                    // swapped. Its index and format stay as they were.
                    var image = await GlobalData.ImageDatabaseService.GetImageAsync(vm.ImageIndex, false) as ImageItem;
                    var imageData = await fileData.OpenReadAsync();

                    image.ImageData = await ImagesHelper.ReadImageDataAsync(imageData);
                    // Cleared so the edited image counts as pending sync when the list reloads.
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
            if (image is not null)
            {
                // Busy covers the confirmation prompt and the delete. It is reset once both
                // finish, whether or not the user confirmed.
                IsBusy = true;

                var result = await Application.Current.MainPage.DisplayAlert(AppResources.DeleteItemsString,
                         AppResources.DeleteMessageString,
                         AppResources.YesString, AppResources.NoString);

                if (result)
                {
                    try
                    {
                        await GlobalData.ImageDatabaseService.DeleteImage(image.ImageIndex, false);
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

        /// <summary>
        /// Truncates to whole KB: null gives "(0 kb)", and 2,500 bytes gives 2500/1024 = 2, so "(2
        /// kb)".
        /// </summary>
        private string GetFileSize(byte[] imageData)
        {
            long fileSize = 0;

            if (imageData != null)
            {
                fileSize = imageData.Length;
            }

            return string.Format(("({0} kb)"), (int)(fileSize/1024));
        }

        /// <summary>
        /// Returns the names of categories whose ImageIndex equals imageIndex, joined with ", ", or the
        /// localized "none" text when no category uses it.
        /// </summary>
        private string GetUsedCategories(int imageIndex, IEnumerable<CategoryItem> categories)
        {
            string categoriesNames = string.Empty;

            var usedInCategories = categories.Where(a => a.ImageIndex == imageIndex);

            foreach (var category in usedInCategories)
            {
                categoriesNames += (category.Name + ", ");
            }

            // Drops the trailing separator, so "Food, Rent, " becomes "Food, Rent".
            if (categoriesNames.EndsWith(", "))
            {
                categoriesNames = categoriesNames.Substring(0, categoriesNames.Length - 2);
            }

            // No matching category leaves the string empty, so the localized none text is shown. A
            // single category with an empty name also ends up here.
            if (string.IsNullOrEmpty(categoriesNames))
            {
                categoriesNames = AppResources.NoneString;
            }

            return categoriesNames;
        }

        /// <summary>
        /// The database supplies the next index. If it returns null, the fallback is the built-in
        /// dictionary's count plus one, so 40 entries give 41.
        /// </summary>
        private async Task<int> GetNextImageIndex()
        {
            int? nextImageIndex = null;
            
            nextImageIndex = await GlobalData.ImageDatabaseService.GetNextCategoryImageIndex();

            if (nextImageIndex is null)
            {
                nextImageIndex = ImagesHelper.CategoryImagesDictionary.Count + 1;
            }            

            return nextImageIndex.Value;
        }
    }
}
