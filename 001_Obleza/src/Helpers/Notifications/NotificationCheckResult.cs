/*
 * Holds whether to notify, plus the title and text to show.
 */
namespace Obleza.Helpers.Notifications
{
	public class NotificationCheckResult
	{
		public bool ShouldNotify { get; set; }

		public string Title { get; set; }

		public string Content { get; set; }
	}
}
