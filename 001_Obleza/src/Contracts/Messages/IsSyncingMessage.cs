/*
 * Message carrying one flag that tells whether a sync is running.
 */
namespace Obleza.Contracts.Messages
{
    public class IsSyncingMessage
    {
        public bool IsSyncing { get; set; }
    }
}
