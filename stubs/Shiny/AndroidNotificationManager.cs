// Stand-in for Shiny's Android notification manager: with no device, each notification sent is
// kept in Sent (in order, for tests to read) and written to the Serilog log. Permission is always
// granted.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Serilog;
using Shiny.Jobs;

namespace Shiny.Notifications
{
    public class AndroidNotificationManager<TNotification> : INotificationManager where TNotification : Notification, new()
    {
        private readonly List<TNotification> sent = new List<TNotification>();

        public AndroidNotificationManager(IServiceProvider services, AndroidPlatform platform, IJobManager jobs, Func<Action, IJob> createDelegateJob)
        {
        }

        public IReadOnlyList<TNotification> Sent
        {
            get
            {
                lock (sent)
                {
                    return sent.ToArray();
                }
            }
        }

        public Task<AccessState> RequestAccess()
        {
            return Task.FromResult(AccessState.Available);
        }

        public Task Send(string title, string message)
        {
            lock (sent)
            {
                sent.Add(new TNotification { Title = title, Message = message });
            }
            Log.Information("Notification: {Title}: {Message}", title, message);
            return Task.CompletedTask;
        }
    }
}
