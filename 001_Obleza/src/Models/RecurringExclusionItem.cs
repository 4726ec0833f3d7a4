/*
 * SQLite-net row for the RecurringExclusions table, holding an exclusion type, an excluded month
 * and an excluded range start and end for the recurring item with RecurringId, plus the IModelBase
 * delete and sync fields.
 */
using System;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using SQLite;

namespace Obleza.Models
{
    [Table("RecurringExclusions")]
    public class RecurringExclusionItem : IModelBase
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public bool IsDeleted { get; set; }

        public int DeletedId { get; set; }

        public bool IsSynced { get; set; }

        public int SyncID { get; set; }
        
        public int RecurringId { get; set; }

        public ExclusionType ExclusionType { get; set; }

        public Month ExcludedMonth { get; set; }

        public DateTime ExcludedRangeStart { get; set; }

        public DateTime ExcludedRangeEnd { get; set; }

        /// <summary>
        /// The Prev fields are a separate set of stored columns; Copy leaves them untouched.
        /// </summary>
        public ExclusionType PrevExclusionType { get; set; }
        
        public Month PrevExcludedMonth { get; set; }
        
        public DateTime PrevExcludedRangeStart { get; set; }
        
        public DateTime PrevExcludedRangeEnd { get; set; }
        /// <summary>
        /// Copies every field except Id and the four Prev fields, so the target keeps its key and
        /// previous values.
        /// </summary>
        public void Copy(RecurringExclusionItem item)
        {
            this.IsDeleted = item.IsDeleted;
            this.DeletedId = item.DeletedId;
            this.IsSynced = item.IsSynced;
            this.SyncID = item.SyncID;
            this.RecurringId = item.RecurringId;
            this.ExclusionType = item.ExclusionType;
            this.ExcludedMonth = item.ExcludedMonth;
            this.ExcludedRangeStart = item.ExcludedRangeStart;
            this.ExcludedRangeEnd = item.ExcludedRangeEnd;
        }
    }
}
