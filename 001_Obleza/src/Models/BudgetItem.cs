/*
 * SQLite-net row for the Budgets table: an amount for a category id, with start date, frequency
 * and frequency days, plus the IModelBase delete and sync fields.
 */
using System;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using SQLite;

namespace Obleza.Models
{
    [Table("Budgets")]
    public class BudgetItem : IModelBase
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public bool IsDeleted { get; set; }

        public int DeletedId { get; set; }

        public bool IsSynced { get; set; }

        public int SyncID { get; set; }

        public int CategoryId { get; set; }

        public double Amount { get; set; }

        public DateTime StartDate { get; set; }

        public BillFrequency Frequency { get; set; }

        public int FrequencyDays { get; set; }
        public int PrevCategoryId { get; set; }

        /// <summary>
        /// Copies all fields except Id and PrevCategoryId, so the target keeps its own key and
        /// previous category id.
        /// </summary>
        public void Copy(BudgetItem item)
        {
            this.IsDeleted = item.IsDeleted;
            this.DeletedId = item.DeletedId;
            this.IsSynced = item.IsSynced;
            this.SyncID = item.SyncID;
            this.CategoryId = item.CategoryId;
            this.Amount = item.Amount;
            this.StartDate = item.StartDate;
            this.Frequency = item.Frequency;
            this.FrequencyDays = item.FrequencyDays;
        }
    }
}
