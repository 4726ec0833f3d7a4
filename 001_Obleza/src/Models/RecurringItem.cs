/*
 * SQLite-net row for the Recurrings table. One row holds a recurring entry's schedule (initial
 * date, frequency, frequency days, optional number of payments), its estimated amount and remarks,
 * and loan fields (rate, loan amount, loan name), with a RecurringType and optional category and
 * account ids. It also keeps four Prev columns and the IModelBase delete and sync fields.
 */
using System;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using SQLite;

namespace Obleza.Models
{
    [Table("Recurrings")]
    public class RecurringItem : IModelBase
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public bool IsDeleted { get; set; }

        public int DeletedId { get; set; }

        public bool IsSynced { get; set; }

        public int SyncID { get; set; }

        public DateTime InitialDate { get; set; }

        /// <summary>
        /// Nullable, so a recurring item can be stored without a payment count.
        /// </summary>
        public int? NumberOfPayments { get; set; }

        public int? CategoryId { get; set; }

        public BillFrequency Frequency { get; set; }

        public bool IsActive { get; set; }

        public double EstimatedAmount { get; set; }

        public int FrequencyDays { get; set; }

        public string Remarks { get; set; }

        public RecurringType RecurringType { get; set; }

        public double Rate { get; set; }

        public double LoanAmount { get; set; }

        public string LoanName { get; set; }

        /// <summary>
        /// Nullable like CategoryId, so the schema requires neither id.
        /// </summary>
        public int? AccountId { get; set; }

        public int PrevCategoryId { get; set; }
        public BillFrequency PrevFrequency { get; set; }
        public DateTime PrevInitialDate { get; set; }
        public string PrevLoanName { get; set; }

        /// <summary>
        /// Copies every stored field except Id and the four Prev fields PrevCategoryId,
        /// PrevFrequency, PrevInitialDate and PrevLoanName.
        /// </summary>
        public void Copy(RecurringItem item)
        {
            this.IsDeleted = item.IsDeleted;
            this.DeletedId = item.DeletedId;
            this.IsSynced = item.IsSynced;
            this.SyncID = item.SyncID;
            this.InitialDate = item.InitialDate;
            this.NumberOfPayments = item.NumberOfPayments;
            this.CategoryId = item.CategoryId;
            this.Frequency = item.Frequency;
            this.IsActive = item.IsActive;
            this.EstimatedAmount = item.EstimatedAmount;
            this.FrequencyDays = item.FrequencyDays;
            this.Remarks = item.Remarks;
            this.RecurringType = item.RecurringType;
            this.Rate = item.Rate;
            this.LoanAmount = item.LoanAmount;
            this.LoanName = item.LoanName;
            this.AccountId = item.AccountId;
        }
    }
}
