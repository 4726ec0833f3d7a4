// Stand-in for Xamarin.CommunityToolkit: the options of a toast.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    public class ToastOptions
    {
        public MessageOptions MessageOptions { get; set; } = new MessageOptions();

        public Color BackgroundColor { get; set; } = Color.Default;

        public double CornerRadius { get; set; }
    }

    public class MessageOptions
    {
        public string Message { get; set; } = string.Empty;

        public Color Foreground { get; set; } = Color.Default;

        public Thickness Padding { get; set; }
    }
}
