// Stand-in for Xamarin.Essentials MediaPickerOptions: title of a photo pick.
namespace Xamarin.Essentials
{
    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }
}
