/*
 * Row linking a local id of a given item type to a SyncID.
 */
using Obleza.Contracts.Enums;
using SQLite;

namespace Obleza.Models
{
    [Table("LocalToSyncRelations")]
    public class LocalToSyncRelationItem
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public ItemType ItemType { get; set; }

        public int LocalID { get; set; }

        public int SyncID { get; set; }
    }
}
