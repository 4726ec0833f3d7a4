/*
 * SQLite-net row for the Transactions table: an amount on a date with remarks, optional category,
 * source and destination account ids, an optional recurring id and an amortization flag, plus five
 * Prev columns and the IModelBase delete and sync fields.
 */
using System;
using Obleza.Contracts.Interfaces;
using Obleza.Helpers;
using SQLite;

namespace Obleza.Models
{
    [Table("Transactions")]
    public class TransactionItem : IModelBase
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public bool IsDeleted { get; set; }

        public int DeletedId { get; set; }

        public bool IsSynced { get; set; }

        public int SyncID { get; set; }

        public int? CategoryId { get; set; }

        public DateTime Date { get; set; }

        public int? SourceAccountId { get; set; }

        /// <summary>
        /// Nullable like the source account id, so a transaction can be stored with either account
        /// missing.
        /// </summary>
        public int? DestinationAccountId { get; set; }

        public double Amount { get; set; }

        public string Remarks { get; set; }

        public int? RecurringId { get; set; }

        public bool IsAmortization { get; set; }

        public double PrevAmount { get; set; }
        public DateTime PrevDate { get; set; }
        public int? PrevCategoryId { get; set; }
        public int? PrevDestinationAccountId { get; set; }
        public int? PrevRecurringId { get; set; }

        /// <summary>
        /// Copies every stored field except Id and the five Prev fields, so the target keeps its
        /// own key and previous values.
        /// </summary>
        public void Copy(TransactionItem item)
        {
            this.IsDeleted = item.IsDeleted;
            this.DeletedId = item.DeletedId;
            this.IsSynced = item.IsSynced;
            this.SyncID = item.SyncID;
            this.CategoryId = item.CategoryId;
            this.Date = item.Date;
            this.SourceAccountId = item.SourceAccountId;
            this.DestinationAccountId = item.DestinationAccountId;
            this.Amount = item.Amount;
            this.Remarks = item.Remarks;
            this.RecurringId = item.RecurringId;
            this.IsAmortization = item.IsAmortization;
        }
    }
}
