/*
 * A plain holder for a last sync ID and a data-uploaded flag.
 */
namespace Obleza.Helpers
{
    public class LastSyncInfo
    {
        public int LastSyncID { get; set; }
        public bool DataUploaded { get; set; }
    }
}
