/*
 * Stored model fields: id, a deleted flag with DeletedId, and sync state with SyncID.
 */
namespace Obleza.Contracts.Interfaces
{
    public interface IModelBase
    {
        int Id { get; set; }
        bool IsDeleted { get; set; }
        int DeletedId { get; set; }
        bool IsSynced { get; set; }
        int SyncID { get; set; }
    }
}
