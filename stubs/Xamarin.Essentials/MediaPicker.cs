// Stand-in for Xamarin.Essentials MediaPicker: there is no gallery; the file that the
// OBLEZA_PICK_PHOTO environment variable names is picked, else the pick is cancelled (null).
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class MediaPicker
    {
        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
        {
            return Task.FromResult(FileResult.FromSetting("OBLEZA_PICK_PHOTO"));
        }
    }
}
