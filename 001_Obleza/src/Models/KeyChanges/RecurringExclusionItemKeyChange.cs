/*
 * Row in ExclusionsKeyChanges recording, for one SyncID and its RecurringID, previous and new
 * values of the exclusion type, excluded month and excluded range start and end.
 */
using System;
using Obleza.Contracts.Enums;
using SQLite;

namespace Obleza.Models.KeyChanges
{
    [Table("ExclusionsKeyChanges")]
    public class RecurringExclusionItemKeyChange
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int SyncID { get; set; }

        public int RecurringID { get; set; }

        public ExclusionType PrevExclusionType { get; set; }
        public ExclusionType NewExclusionType { get; set; }

        public Month PrevExcludedMonth { get; set; }
        public Month NewExcludedMonth { get; set; }

        /// <summary>
        /// DateTime is a value type here, so an unset range date is stored as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime PrevExcludedRangeStart { get; set; }
        public DateTime NewExcludedRangeStart { get; set; }

        public DateTime PrevExcludedRangeEnd { get; set; }
        public DateTime NewExcludedRangeEnd { get; set; }
    }
}
