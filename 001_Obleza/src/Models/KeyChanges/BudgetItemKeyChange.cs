/*
 * Row in BudgetsKeyChanges recording a previous and new category id for one SyncID.
 */
using SQLite;

namespace Obleza.Models.KeyChanges
{
    [Table("BudgetsKeyChanges")]
    public class BudgetItemKeyChange
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int SyncID { get; set; }

        public int PrevCategoryID { get; set; }
        public int NewCategoryID { get; set; }
    }
}
