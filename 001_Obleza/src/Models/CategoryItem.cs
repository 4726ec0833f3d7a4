/*
 * SQLite-net row for the Categories table. A category may point to a parent through the nullable
 * ParentCategoryId, belongs to an account id, and carries a transaction type plus name, image,
 * active, default and favorite flags.
 */
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces;
using SQLite;

namespace Obleza.Models
{
    [Table("Categories")]
    public class CategoryItem : IModelBase
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public bool IsDeleted { get; set; }

        public int DeletedId { get; set; }

        public bool IsSynced { get; set; }

        public int SyncID { get; set; }

        /// <summary>
        /// Nullable, so a category can be stored with no parent.
        /// </summary>
        public int? ParentCategoryId { get; set; }

        public int AccountId { get; set; }

        public int ImageIndex { get; set; }

        public string Name { get; set; }

        public bool IsActive { get; set; }

        public bool IsDefault { get; set; }

        public TransactionType TransactionType { get; set; }

        public bool IsFavorite { get; set; }

        public string PreviousName { get; set; }

        public int? PrevParentCategoryId { get; set; }

        public TransactionType PrevTransactionType { get; set; }

        /// <summary>
        /// Copies everything except Id and the three previous-value fields PreviousName,
        /// PrevParentCategoryId and PrevTransactionType, which stay as they were on the target.
        /// </summary>
        public void Copy(CategoryItem item)
        {
            IsDeleted = item.IsDeleted;
            DeletedId = item.DeletedId;
            IsSynced = item.IsSynced;
            SyncID = item.SyncID;
            ParentCategoryId = item.ParentCategoryId;
            AccountId = item.AccountId;
            ImageIndex = item.ImageIndex;
            Name = item.Name;
            IsActive = item.IsActive;
            IsDefault = item.IsDefault;
            TransactionType = item.TransactionType;
            IsFavorite = item.IsFavorite;
        }

    }
}
