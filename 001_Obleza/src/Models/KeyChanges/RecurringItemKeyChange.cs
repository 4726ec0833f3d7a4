/*
 * Row in RecurringsKeyChanges recording, for one SyncID, previous and new category id, frequency,
 * initial date and loan name.
 */
using System;
using Obleza.Contracts.Enums;
using SQLite;

namespace Obleza.Models.KeyChanges
{
    [Table("RecurringsKeyChanges")]
    public class RecurringItemKeyChange
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int SyncID { get; set; }

        /// <summary>
        /// Nullable category ids let a change to or from having no category be recorded.
        /// </summary>
        public int? PrevCategoryID { get; set; }
        public int? NewCategoryID { get; set; }

        public BillFrequency PrevFrequency { get; set; }
        public BillFrequency NewFrequency { get; set; }

        public DateTime PrevInitialDate { get; set; }
        public DateTime NewInitialDate { get; set; }

        public string PrevLoanName { get; set; }
        public string NewLoanName { get; set; }
    }
}
