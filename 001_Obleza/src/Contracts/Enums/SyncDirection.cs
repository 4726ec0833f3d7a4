/*
 * Copy direction: from local data to sync copy, or back.
 */
namespace Obleza.Contracts.Enums
{
    public enum SyncDirection
    {
        LocalToSync,
        SyncToLocal
    }
}
