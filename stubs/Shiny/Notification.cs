// Stand-in for Shiny's Notification: one notification the app sent.
namespace Shiny.Notifications
{
    public class Notification
    {
        public string Title { get; set; }

        public string Message { get; set; }
    }
}
