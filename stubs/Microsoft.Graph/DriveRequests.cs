// Stand-in for Microsoft.Graph: the drive request builders (/me/drive, root, items[id],
// ItemWithPath, content, children) working on the local drive folder (see LocalDrive).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Microsoft.Graph
{
    /// <summary>
    /// Each builder carries an item path relative to the local drive folder and hands it on until a
    /// request authenticates through the client and then acts on the file system; item ids here are
    /// these paths, not service ids.
    /// </summary>
    public class DriveRequestBuilder
    {
        private readonly GraphServiceClient _client;

        internal DriveRequestBuilder(GraphServiceClient client)
        {
            _client = client;
        }

        public DriveItemRequestBuilder Root
        {
            get { return new DriveItemRequestBuilder(_client, string.Empty); }
        }

        public DriveItemsCollectionRequestBuilder Items
        {
            get { return new DriveItemsCollectionRequestBuilder(_client); }
        }
    }

    public class DriveItemsCollectionRequestBuilder
    {
        private readonly GraphServiceClient _client;

        internal DriveItemsCollectionRequestBuilder(GraphServiceClient client)
        {
            _client = client;
        }

        public DriveItemRequestBuilder this[string id]
        {
            // Unlike the service, the id is read as a path and normalised, so "a//b/" and "/a/b"
            // both name "a/b".
            get { return new DriveItemRequestBuilder(_client, LocalDrive.Combine(id ?? string.Empty, string.Empty)); }
        }
    }

    public class DriveItemRequestBuilder
    {
        private readonly GraphServiceClient _client;
        private readonly string _itemPath;

        internal DriveItemRequestBuilder(GraphServiceClient client, string itemPath)
        {
            _client = client;
            _itemPath = itemPath;
        }

        public DriveItemRequestBuilder ItemWithPath(string path)
        {
            return new DriveItemRequestBuilder(_client, LocalDrive.Combine(_itemPath, path));
        }

        public DriveItemContentRequestBuilder Content
        {
            get { return new DriveItemContentRequestBuilder(_client, _itemPath); }
        }

        public DriveItemChildrenCollectionRequestBuilder Children
        {
            get { return new DriveItemChildrenCollectionRequestBuilder(_client, _itemPath); }
        }

        public DriveItemRequest Request()
        {
            return new DriveItemRequest(_client, _itemPath);
        }
    }

    public class DriveItemRequest
    {
        private readonly GraphServiceClient _client;
        private readonly string _itemPath;

        internal DriveItemRequest(GraphServiceClient client, string itemPath)
        {
            _client = client;
            _itemPath = itemPath;
        }

        public async Task DeleteAsync()
        {
            await _client.AuthenticateAsync(HttpMethod.Delete, "me/drive/items/" + _itemPath);
            var fullPath = LocalDrive.FullPath(_itemPath);
            if (_itemPath.Length > 0 && Directory.Exists(fullPath))
            {
                Directory.Delete(fullPath, true);
            }
            else if (System.IO.File.Exists(fullPath))
            {
                System.IO.File.Delete(fullPath);
            }
            else
            {
                throw LocalDrive.NotFound(_itemPath);
            }
        }

        public async Task<DriveItem> UpdateAsync(DriveItem driveItemToUpdate)
        {
            await _client.AuthenticateAsync(HttpMethod.Patch, "me/drive/items/" + _itemPath);
            var item = LocalDrive.ItemFor(_itemPath);
            // Only a new Name is acted on, as a rename in the same folder; the library sends every
            // set property in the PATCH.
            if (string.IsNullOrEmpty(driveItemToUpdate.Name) || driveItemToUpdate.Name == item.Name || _itemPath.Length == 0)
            {
                return item;
            }
            var slash = _itemPath.LastIndexOf('/');
            var parentPath = slash < 0 ? string.Empty : _itemPath.Substring(0, slash);
            var newPath = LocalDrive.Combine(parentPath, driveItemToUpdate.Name);
            var fullPath = LocalDrive.FullPath(_itemPath);
            var newFullPath = LocalDrive.FullPath(newPath);
            if (item.Folder != null)
            {
                Directory.Move(fullPath, newFullPath);
            }
            else
            {
                System.IO.File.Move(fullPath, newFullPath);
            }
            return LocalDrive.ItemFor(newPath);
        }
    }

    public class DriveItemContentRequestBuilder
    {
        private readonly GraphServiceClient _client;
        private readonly string _itemPath;

        internal DriveItemContentRequestBuilder(GraphServiceClient client, string itemPath)
        {
            _client = client;
            _itemPath = itemPath;
        }

        public DriveItemContentRequest Request()
        {
            return new DriveItemContentRequest(_client, _itemPath);
        }
    }

    public class DriveItemContentRequest
    {
        private readonly GraphServiceClient _client;
        private readonly string _itemPath;

        internal DriveItemContentRequest(GraphServiceClient client, string itemPath)
        {
            _client = client;
            _itemPath = itemPath;
        }

        public async Task<Stream> GetAsync()
        {
            await _client.AuthenticateAsync(HttpMethod.Get, "me/drive/root:/" + _itemPath + ":/content");
            var fullPath = LocalDrive.FullPath(_itemPath);
            if (_itemPath.Length == 0 || !System.IO.File.Exists(fullPath))
            {
                throw LocalDrive.NotFound(_itemPath);
            }
            var stream = new MemoryStream();
            stream.Write(System.IO.File.ReadAllBytes(fullPath));
            stream.Position = 0;
            return stream;
        }

        public async Task<T> PutAsync<T>(Stream content) where T : class
        {
            await _client.AuthenticateAsync(HttpMethod.Put, "me/drive/root:/" + _itemPath + ":/content");
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }
            if (_itemPath.Length == 0)
            {
                throw new ArgumentException("The drive root cannot hold content.");
            }
            var fullPath = LocalDrive.FullPath(_itemPath);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            using (var buffer = new MemoryStream())
            {
                await content.CopyToAsync(buffer);
                await System.IO.File.WriteAllBytesAsync(fullPath, buffer.ToArray());
            }
            // A T other than DriveItem gives null here, whereas the library deserialises the
            // response into T.
            return LocalDrive.ItemFor(_itemPath) as T;
        }
    }

    public class DriveItemChildrenCollectionRequestBuilder
    {
        private readonly GraphServiceClient _client;
        private readonly string _itemPath;

        internal DriveItemChildrenCollectionRequestBuilder(GraphServiceClient client, string itemPath)
        {
            _client = client;
            _itemPath = itemPath;
        }

        public DriveItemChildrenCollectionRequest Request()
        {
            return new DriveItemChildrenCollectionRequest(_client, _itemPath);
        }
    }

    public class DriveItemChildrenCollectionRequest
    {
        private readonly GraphServiceClient _client;
        private readonly string _itemPath;

        internal DriveItemChildrenCollectionRequest(GraphServiceClient client, string itemPath)
        {
            _client = client;
            _itemPath = itemPath;
        }

        /// <summary>
        /// The expand option is ignored here; the library adds it to the query.
        /// </summary>
        public DriveItemChildrenCollectionRequest Expand(string value)
        {
            return this;
        }

        public async Task<DriveItemChildrenCollectionPage> GetAsync()
        {
            await _client.AuthenticateAsync(HttpMethod.Get, "me/drive/items/" + _itemPath + "/children");
            var fullPath = LocalDrive.FullPath(_itemPath);
            if (!Directory.Exists(fullPath))
            {
                throw LocalDrive.NotFound(_itemPath);
            }
            // All children come back in one page sorted by ordinal name, with no next-page request
            // as the library's page offers.
            var children = Directory.EnumerateFileSystemEntries(fullPath)
                .Select(p => Path.GetFileName(p))
                .OrderBy(n => n, StringComparer.Ordinal)
                .Select(n => LocalDrive.ItemFor(LocalDrive.Combine(_itemPath, n)))
                .ToList();
            return new DriveItemChildrenCollectionPage(children);
        }

        public async Task<DriveItem> AddAsync(DriveItem driveItem)
        {
            await _client.AuthenticateAsync(HttpMethod.Post, "me/drive/items/" + _itemPath + "/children");
            var parentPath = LocalDrive.FullPath(_itemPath);
            if (!Directory.Exists(parentPath))
            {
                throw LocalDrive.NotFound(_itemPath);
            }
            var newPath = LocalDrive.Combine(_itemPath, driveItem.Name);
            var fullPath = LocalDrive.FullPath(newPath);
            if (driveItem.Folder != null)
            {
                Directory.CreateDirectory(fullPath);
            }
            else if (!System.IO.File.Exists(fullPath))
            {
                System.IO.File.WriteAllBytes(fullPath, new byte[0]);
            }
            return LocalDrive.ItemFor(newPath);
        }
    }

    public class DriveItemChildrenCollectionPage
    {
        internal DriveItemChildrenCollectionPage(IList<DriveItem> currentPage)
        {
            CurrentPage = currentPage;
        }

        public IList<DriveItem> CurrentPage { get; }
    }
}
