/*
 * Carries a folder id and two flags choosing what to sync.
 */
namespace Obleza.Helpers
{
	public class SyncInfo
	{
		public string FolderId { get; set; }

		public bool ShouldSyncData { get; set; }

		public bool ShouldSyncImage { get; set; }
	}
}
