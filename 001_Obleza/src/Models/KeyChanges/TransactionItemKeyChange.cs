/*
 * Row recording, for one SyncID, the previous and new category, amount, date and destination
 * account.
 */
using System;
using SQLite;

namespace Obleza.Models.KeyChanges
{
    /// <summary>
    /// SQLite-net maps the class by this exact string, so changing the spelling points it at a
    /// different table.
    /// </summary>
    [Table("TransactionssKeyChanges")]
    public class TransactionItemKeyChange
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int SyncID { get; set; }

        public int? PrevIDCategory { get; set; }
        public int? NewIDCategory { get; set; }

        public double PrevAmount { get; set; }
        public double NewAmount { get; set; }

        public DateTime PrevDate { get; set; }
        public DateTime NewDate { get; set; }

        public int? PrevDestinationAccountId { get; set; }
        public int? NewDestinationAccountId { get; set; }
    }
}
