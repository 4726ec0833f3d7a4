/*
 * Row in the Syncs table recording a device name, a date and an optional sync id.
 */
using System;
using SQLite;

namespace Obleza.Models
{
    [Table("Syncs")]
    public class SyncItem
    {

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string DeviceName { get; set; }

        public DateTime Date { get; set; }

        public int? SyncId { get; set; }
    }
}
