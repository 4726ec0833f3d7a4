using Obleza.Contracts.Enums;

namespace Obleza.Contracts.Messages
{
    /// <summary>
    /// Message pairing a SyncStatus with an integer progress value.
    /// </summary>
    public class SyncStatusMessage
    {
        public SyncStatus Status { get; set; }

        public int Progress { get; set; }
    }
}
