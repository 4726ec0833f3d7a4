/*
 * SQLite-net row for the Images table, storing raw image bytes with an image index, format string
 * and account-image flag.
 */
using Obleza.Contracts.Interfaces;
using SQLite;

namespace Obleza.Models
{
    [Table("Images")]
    public class ImageItem : IModelBase
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public bool IsDeleted { get; set; }

        public int DeletedId { get; set; }

        public bool IsSynced { get; set; }

        public int SyncID { get; set; }

        public int ImageIndex { get; set; }

        /// <summary>
        /// Starts null until bytes are assigned.
        /// </summary>
        public byte[] ImageData { get; set; } = null;

        public bool IsAccountImage { get; set; }

        public string ImageFormat { get; set; }
    }
}
