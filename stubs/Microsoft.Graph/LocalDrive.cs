// Stand-in for Microsoft.Graph: OneDrive kept in a local folder. The folder is the one the
// environment variable OBLEZA_ONEDRIVE_DIR names (read at each call, created if missing), else
// <ApplicationData>/OneDrive. An item's id is its path relative to that folder ("a/b/c.txt"),
// the root's id is "".
using System;
using System.IO;

namespace Microsoft.Graph
{
    /// <summary>
    /// Maps item paths onto the local folder and builds DriveItem values from the file system.
    /// </summary>
    internal static class LocalDrive
    {
        internal static string RootFolder()
        {
            var root = Environment.GetEnvironmentVariable("OBLEZA_ONEDRIVE_DIR");
            if (string.IsNullOrWhiteSpace(root))
            {
                var appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData,
                    Environment.SpecialFolderOption.DoNotVerify);
                root = Path.Combine(appData, "OneDrive");
            }
            Directory.CreateDirectory(root);
            return root;
        }

        internal static string Combine(string itemPath, string relativePath)
        {
            var parts = (itemPath + "/" + relativePath).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            return string.Join("/", parts);
        }

        internal static string FullPath(string itemPath)
        {
            var root = RootFolder();
            return itemPath.Length == 0 ? root : Path.Combine(root, itemPath.Replace('/', Path.DirectorySeparatorChar));
        }

        internal static DriveItem ItemFor(string itemPath)
        {
            var fullPath = FullPath(itemPath);
            var item = new DriveItem
            {
                Id = itemPath,
                Name = itemPath.Length == 0 ? "root" : Path.GetFileName(fullPath)
            };
            if (Directory.Exists(fullPath))
            {
                item.Folder = new Folder();
                item.LastModifiedDateTime = new DateTimeOffset(Directory.GetLastWriteTimeUtc(fullPath), TimeSpan.Zero);
            }
            else if (System.IO.File.Exists(fullPath))
            {
                item.Size = new FileInfo(fullPath).Length;
                item.LastModifiedDateTime = new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(fullPath), TimeSpan.Zero);
            }
            else
            {
                throw NotFound(itemPath);
            }
            return item;
        }

        /// <summary>
        /// Missing items throw FileNotFoundException here, where the library throws
        /// ServiceException with code itemNotFound.
        /// </summary>
        internal static Exception NotFound(string itemPath)
        {
            return new FileNotFoundException("itemNotFound: the drive item '" + itemPath + "' does not exist.", itemPath);
        }
    }
}
