// Stand-in for Shiny's AndroidPlatform: the Android context handed to the notification manager;
// there is no device here, so it holds nothing.
namespace Shiny
{
    public class AndroidPlatform
    {
    }
}
