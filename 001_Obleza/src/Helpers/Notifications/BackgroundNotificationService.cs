using System;
using Obleza.Resources;
using Obleza.Services;
using Shiny;
using Shiny.Jobs;
using Shiny.Notifications;
using Xamarin.Forms;

namespace Obleza.Helpers.Notifications
{
	public class BackgroundNotificationService
	{
		/// <summary>
		/// Reminder check: all three conditions must hold.
		/// </summary>
		public NotificationCheckResult GetNotification()
		{
			var result = new NotificationCheckResult();

			var timeSinceLastLogin = DateTime.Now - SettingsService.LastLogin;
			var timeSinceLastNotification = DateTime.Now - SettingsService.LastNotificationSent;

			// Should only notify in the next hours range
			var currentNotificationTime = DateTime.Now.Hour;

			// Example: last login 3 days ago, last notice 30 hours ago, at 15:00, gives notify. At
			// 21:00 it gives no notify. Bounds are exclusive: exactly 2 days or 7 days never
			// notify.
			result.ShouldNotify =  (timeSinceLastLogin.TotalDays > 2 && timeSinceLastLogin.TotalDays < 7) // User didn't open app for more than 2 days, but less than 7
				&& (timeSinceLastNotification.TotalDays > 1) // Last notification should be at least of yeasterday
				&& (currentNotificationTime > 10 & currentNotificationTime < 21); // only notify between 11h & 20h

			// Title and content are filled even when ShouldNotify is false.
			result.Title = AppResources.RegisterDataReminderTitleString;
			result.Content = AppResources.RegisterDataReminderString;

			return result;
		}
	}
}
