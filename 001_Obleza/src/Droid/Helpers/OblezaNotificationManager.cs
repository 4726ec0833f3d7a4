/*
 * Android notification manager for the app's Notification type; its constructor only passes its
 * services, platform, job manager and job factory to the base class.
 */
using System;
using Shiny;
using Shiny.Jobs;
using Shiny.Notifications;

namespace Obleza.Droid.Helpers
{
    public class OblezaNotificationManager : AndroidNotificationManager<Notification>
    {
        public OblezaNotificationManager ( IServiceProvider services, AndroidPlatform platform, IJobManager jobs, Func<Action, IJob> createDelegateJob ) : base(services, platform, jobs, createDelegateJob)
        {
        }
    }
}
