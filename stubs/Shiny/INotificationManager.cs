// Stand-in for Shiny's INotificationManager: asks for permission and sends local notifications.
using System.Threading.Tasks;

namespace Shiny.Notifications
{
    public interface INotificationManager
    {
        Task<AccessState> RequestAccess();

        Task Send(string title, string message);
    }
}
