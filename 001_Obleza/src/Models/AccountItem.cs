/*
 * SQLite-net row for the Accounts table, with an auto-increment Id and the IModelBase delete and
 * sync fields beside account details such as name, type, balance and credit limit.
 */
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using SQLite;

namespace Obleza.Models
{
    [Table("Accounts")]
    public class AccountItem : IModelBase
    {

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public bool IsDeleted { get; set; }

        public int DeletedId { get; set; }

        public bool IsSynced { get; set; }

        public int SyncID { get; set; }

        public string Name { get; set; }

        public bool IsDefault { get; set; }

        public int ImageIndex { get; set; }

        public double InitialBalance { get; set; }

        public string PreviousName { get; set; }

        public AccountType AccountType { get; set; }

        public double CreditLimit { get; set; }

        public bool Reconcile { get; set; }

        /// <summary>
        /// Copies every stored field except Id and PreviousName, so the target keeps its own
        /// primary key and previous name.
        /// </summary>
        public void Copy(AccountItem item)
        {
            this.IsDeleted = item.IsDeleted;
            this.DeletedId = item.DeletedId;
            this.IsSynced = item.IsSynced;
            this.SyncID = item.SyncID;
            this.Name = item.Name;
            this.IsDefault = item.IsDefault;
            this.ImageIndex = item.ImageIndex;
            this.InitialBalance = item.InitialBalance;
            this.AccountType = item.AccountType;
            this.CreditLimit = item.CreditLimit;
            this.Reconcile = item.Reconcile;
        }

    }
}
