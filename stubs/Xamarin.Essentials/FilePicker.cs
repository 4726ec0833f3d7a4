// Stand-in for Xamarin.Essentials FilePicker: there is no picker screen; the file that the
// OBLEZA_PICK_FILE environment variable names is picked, else the pick is cancelled (null).
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FilePicker
    {
        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            return Task.FromResult(FileResult.FromSetting("OBLEZA_PICK_FILE"));
        }
    }
}
