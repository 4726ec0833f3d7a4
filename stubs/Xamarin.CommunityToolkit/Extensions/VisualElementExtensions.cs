// Stand-in for Xamarin.CommunityToolkit: DisplayToastAsync. With no renderer the toast's message is
// written to the log.
using System.Threading.Tasks;
using Serilog;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class VisualElementExtensions
    {
        public static Task DisplayToastAsync(this VisualElement visualElement, ToastOptions toastOptions)
        {
            Log.Information("Toast on {Element}: {Message}", visualElement?.GetType().Name, toastOptions?.MessageOptions?.Message);
            return Task.CompletedTask;
        }
    }
}
