/*
 * Row in AccountsKeyChanges recording a previous and new account name for one SyncID.
 */
using SQLite;

namespace Obleza.Models.KeyChanges
{
    [Table("AccountsKeyChanges")]
    public class AccountItemKeyChange
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int SyncID { get; set; }

        public string PrevName { get; set; }
        public string NewName { get; set; }
    }
}
