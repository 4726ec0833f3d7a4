// Stand-in for Xamarin.Essentials PickOptions: title and file types of a file pick.
namespace Xamarin.Essentials
{
    public class PickOptions
    {
        public string PickerTitle { get; set; }

        public FilePickerFileType FileTypes { get; set; }
    }
}
