// Stand-in for Microsoft.Graph: a drive item (file or folder) and the folder facet.
using System;

namespace Microsoft.Graph
{
    public class DriveItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Folder Folder { get; set; }
        public long? Size { get; set; }
        public DateTimeOffset? LastModifiedDateTime { get; set; }
    }

    public class Folder
    {
    }
}
