/*
 * Background job that asks a BackgroundNotificationService whether a reminder is due and, if so,
 * sends it through Shiny's notification manager and records the send time in SettingsService.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Obleza.Helpers;
using Obleza.Helpers.Notifications;
using Obleza.Services;
using Serilog;
using Shiny;
using Shiny.Jobs;
using Shiny.Notifications;

namespace Obleza.Jobs
{
    public class ReminderNotificationJob : IJob
    {
        private readonly INotificationManager notificationManager;

        public ReminderNotificationJob(INotificationManager notificationManager) => this.notificationManager = notificationManager;
        public async Task Run(JobInfo jobInfo, CancellationToken cancelToken)
        {
            Log.Information("Job Running");
            var appService = new BackgroundNotificationService();
            var notificationResult = appService.GetNotification();

            // Cancellation is checked once, after the notification was built; nothing is sent or
            // recorded when cancelled or when ShouldNotify is false.
            if (!cancelToken.IsCancellationRequested && notificationResult.ShouldNotify)
            {
                await notificationManager.RequestAccess();
                await notificationManager.Send(notificationResult.Title, notificationResult.Content);
                // Set only after Send completes, in local time.
                SettingsService.LastNotificationSent = DateTime.Now;
            }
        }



    }
}
