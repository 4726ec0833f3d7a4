/*
 * Manages the account images page: it creates a database context when the page initializes and
 * disposes it when the page disappears, deletes unused image files on a button click, and writes
 * changed Deleted flags from the view model's images back to the database after a save. Failures
 * in either action appear as a notification rather than being thrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Obleza.Helpers;
using Obleza.Resources.Localization;
using Obleza.ViewModels;
using Obleza.ViewModels.DataDisplay;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemManagement
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountImagesPage : InitializableContentPage
    {
        protected override async Task WhenDisappearing()
        {
            // The context is disposed before the base call, so InitializeAsync must create a new
            // one before it is used again.
            await context.DisposeAsync();
            await base.WhenDisappearing();
        }

        protected override async Task InitializeAsync()
        {
            context = new OblezaContext();
            RefreshData();
            await base.InitializeAsync();
        }

        void RefreshData()
        {
        }

        private async void DeleteSelectedButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The loading flag is cleared in the finally block, so the button resets even when
                // deletion fails.
                ViewModel.DeletionButtonLoading = true;
                await BrowseAccountImagesViewModel.DeleteAllUnusedImageFilesAsync();
            }
            catch (Exception ex)
            {
                DependencyService.Get<INotificationManager>().SendNotification(Strings.DataRemovalFailed, ex.Message);
            }
            finally
            {
                RefreshData();
                ViewModel.DeletionButtonLoading = false;
            }
        }

        private async void ViewModel_ChangesSaved(object sender, EventArgs e)
        {
            try
            {
                // This local context shadows the page's field, so saving does not touch the page's
                // own context.
                var context = new OblezaContext().DropChangeTracking();
                // Images are matched by Id, and only pairs whose Deleted flags differ are kept;
                // for example, stored false and open true copies true into the stored image, while
                // images with no match on either side are skipped.
                foreach (var (dbImage, openImage) in context.Images.Join(ViewModel.Images, dbImage => dbImage.Id, openImage => openImage.ImageItem.Id, (dbImage, openImage) => (dbImage, openImage.ImageItem)).Where(pair => pair.dbImage.Deleted != pair.ImageItem.Deleted))
                    dbImage.Deleted = openImage.Deleted;
                await context.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                DependencyService.Get<INotificationManager>().SendNotification(Strings.SavingExceptionOccurred, ex.Message);
            }
        }
    }
}
