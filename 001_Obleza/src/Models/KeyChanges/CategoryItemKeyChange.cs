/*
 * Row in CategoriesKeyChanges recording, for one SyncID, the previous and new name, transaction
 * type and parent id; both parent ids are nullable so a missing parent can be recorded.
 */
using Obleza.Contracts.Enums;
using SQLite;

namespace Obleza.Models.KeyChanges
{
    [Table("CategoriesKeyChanges")]
    public class CategoryItemKeyChange
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int SyncID { get; set; }

        public string PrevName { get; set; }
        public string NewName { get; set; }

        public TransactionType PrevTransactionType { get; set; }
        public TransactionType NewTransactionType { get; set; }

        public int? PrevParentID { get; set; }
        public int? NewParentID { get; set; }
    }
}
