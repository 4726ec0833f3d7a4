/*
 * Stores image records in an SQLite database chosen by the TargetDatabase given at construction,
 * along with sync bookkeeping tables, and loads non-deleted images into GlobalData as
 * ImageSources. Init opens the connection once and creates the tables. Most public methods await
 * Init first, but others such as GetNextAccountImageIndex, GetImageAsync, UpdateItemAsync and the
 * sync helpers use db directly, so an Init-calling method must have run before them. Close and
 * Init share two flags so that a close arriving during initialization is carried out when Init
 * finishes. Deletion is soft: rows are flagged and marked unsynced.
 */
using SQLite;
using Serilog;
using Xamarin.Forms;
using System.IO;
using FFImageLoading.Svg.Forms;
using Obleza.Helpers;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading.Tasks;
using Obleza.Models;
using Obleza.Contracts.Interfaces;
using Obleza.Contracts.Interfaces.Services;
using Obleza.Contracts.Enums;

namespace Obleza.Services
{
    public class ImageDatabaseService
    {
        /// <summary>
        /// Null until Init opens it, and null again after Close. Methods that skip Init use
        /// whatever connection is current.
        /// </summary>
        SQLiteAsyncConnection db;
        TargetDatabase _targetDatabase;

        /// <summary>
        /// Set while Init runs, so that Close knows not to close the connection in the middle of
        /// setup.
        /// </summary>
        private bool _isInitializing;
        /// <summary>
        /// Records that Close was called. Init clears it on entry, and if it is set again by the
        /// time Init ends, Init closes the connection in its finally block.
        /// </summary>
        private bool _isCloseRequested;

        public ImageDatabaseService(TargetDatabase targetDatabase)
        {
            _targetDatabase = targetDatabase;
        }

        public async Task Init()
        {
            _isCloseRequested = false;
            _isInitializing = true;

            try
            {
                // The connection is created only once, so repeated Init calls before each
                // operation return without touching the database.
                if (db == null)
                {
                    var oStorageService = DependencyService.Get<IStorageService>();

                    var imagePath = oStorageService.GetImageDatabasePath(_targetDatabase);

                    db = new SQLiteAsyncConnection(imagePath);

                    await db.CreateTableAsync<ImageItem>();
                    await db.CreateTableAsync<SyncItem>();
                    // The local-to-sync relation table exists only in Local and LocalSync
                    // databases.
                    if (_targetDatabase == TargetDatabase.Local || _targetDatabase == TargetDatabase.LocalSync)
                    {
                        await db.CreateTableAsync<LocalToSyncRelationItem>();
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so callers continue without an exception from
                // Init.
                Log.Error(e.Message);
            }
            finally
            {
                _isInitializing = false;
                // Completes a Close that arrived while the tables were being created.
                if (_isCloseRequested)
                {
                    await db.CloseAsync();
                    db = null;
                }
            }
        }

        public async Task Close()
        {
            if (db != null)
            {
                // While Init is running, closing is deferred to Init's finally block through the
                // flag set below.
                if (!_isInitializing)
                {
                    await db.CloseAsync();
                    db = null;
                }
            }

            _isCloseRequested = true;
        }

        public async Task PopulateGlobalImages()
        {
            await Init();

            var images = await db.Table<ImageItem>().Where(i => i.IsDeleted == false).ToListAsync();
            // Both dictionaries are replaced rather than cleared, so any reference held to the old
            // dictionaries keeps the old contents.
            GlobalData.AccountImages = new Dictionary<int, ImageSource>();
            GlobalData.CategoryImages = new Dictionary<int, ImageSource>();
            foreach (ImageItem image in images)
            {
                ImageSource oImageSource; 

                // A format containing "svg" in any letter case, such as "image/SVG+xml", goes to
                // the SVG loader. A null or other format uses the standard source. Each lambda
                // builds a new MemoryStream per call, so the source can be read more than once.
                if (image.ImageFormat != null && image.ImageFormat.ToLower().Contains("svg"))
                {
                    oImageSource = SvgImageSource.FromStream(() => new MemoryStream(image.ImageData));
                }
                else
                {
                    oImageSource = ImageSource.FromStream(() => new MemoryStream(image.ImageData));
                }

                if (image.IsAccountImage)
                {
                    // Add throws ArgumentException if two non-deleted images of the same kind
                    // share an ImageIndex.
                    GlobalData.AccountImages.Add(image.ImageIndex, oImageSource);
                }
                else
                {
                    GlobalData.CategoryImages.Add(image.ImageIndex, oImageSource); 
                }
            }
        }

        /// <summary>
        /// Returns one past the highest account image index, for example 7 becomes 8, or null when
        /// there is no account image. Soft-deleted rows count too, so a deleted index is not handed
        /// out again.
        /// </summary>
        public async Task<int?> GetNextAccountImageIndex()
        {
            int? maxAccountImageIndex = null;
            bool foundAccountImage = (await db.Table<ImageItem>().CountAsync(i => i.IsAccountImage == true)) > 0;
            if (foundAccountImage)
            {
                string query = "select Max(ImageIndex) from Images Where IsAccountImage = true";
                maxAccountImageIndex = await db.ExecuteScalarAsync<int>(query);
                maxAccountImageIndex = maxAccountImageIndex + 1;
            }

            return maxAccountImageIndex;
        }

        /// <summary>
        /// Same rule for category images: for example, a highest index of 12 gives 13, and no
        /// category rows gives null.
        /// </summary>
        public async Task<int?> GetNextCategoryImageIndex()
        {
            int? maxCategoryImageIndex = null;
            var foundCategoryImage = (await db.Table<ImageItem>().CountAsync(i => i.IsAccountImage == false)) > 0;
            if (foundCategoryImage)
            {
                string query = "select Max(ImageIndex) from Images Where IsAccountImage = false";
                maxCategoryImageIndex = await db.ExecuteScalarAsync<int>(query);
                maxCategoryImageIndex = maxCategoryImageIndex + 1;
            }

            return maxCategoryImageIndex;
        }

        public async Task<int> AddItemAsync(IModelBase item)
        {
            await Init();

            await db.InsertAsync(item);

            // Id is read after the insert, so any key the insert assigned to the item is returned.
            return item.Id;
        }

        public async Task ClearLocalSyncStatus()
        { 
            try
            {
                await Init();

                string query = string.Empty;

                // Every image is marked unsynced so the next sync sends all of them. The relation
                // and sync tables are emptied and their sqlite_sequence counters reset, so new
                // rows start again at id 1.
                query = "Update Images set IsSynced = 0, SyncID = 0";
                await db.ExecuteAsync(query);

                query = "delete from 'LocalToSyncRelations'";
                await db.ExecuteAsync(query);
                query = "update sqlite_sequence set seq=0 where name = 'LocalToSyncRelations'";
                await db.ExecuteAsync(query);
                query = "delete from 'Syncs'";
                await db.ExecuteAsync(query);
                query = "update sqlite_sequence set seq=0 where name = 'Syncs'";
                await db.ExecuteAsync(query);

                // VACUUM rebuilds the database file to release the space freed by the deletes.
                query = "VACUUM";
                await db.ExecuteAsync(query);
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }
        }

        public async Task DeleteAllData()
        {
            await Init();

            await db.DeleteAllAsync<ImageItem>();
            await db.DeleteAllAsync<SyncItem>();
            await db.DeleteAllAsync<LocalToSyncRelationItem>();
        }

        public async Task<int?> GetMaxImageId()
        {
            await Init();

            // The maximum covers all rows, including soft-deleted ones.
            string query = "select Max(Id) from Images";
            int maxId = await db.ExecuteScalarAsync<int>(query);

            return maxId;
        }

        public async Task<IEnumerable<ImageItem>> GetCategoryImages()
        {
            await Init();
            return await db.Table<ImageItem>().Where(a => (a.IsDeleted == false) && (a.IsAccountImage == false)).ToListAsync();
        }

        public async Task<IEnumerable<ImageItem>> GetAccountImages()
        {
            await Init();
            return await db.Table<ImageItem>().Where(a => (a.IsDeleted == false) && (a.IsAccountImage == true)).ToListAsync();
        }

        public async Task<int> AddLocalToSyncRelation(LocalToSyncRelationItem item)
        {
            // Uses db without calling Init, so the connection must already be open.
            await db.InsertAsync(item);

            return item.Id;
        }

        public async Task<IModelBase> GetImageAsync(int imageIndex, bool isAccountImage)
        {
            return await db.Table<ImageItem>().FirstOrDefaultAsync(a => (a.ImageIndex == imageIndex) && (a.IsAccountImage == isAccountImage));
        }

        public async Task<int> UpdateItemAsync(IModelBase item)
        {
            // Stays 0 when UpdateAsync throws, so callers receive 0 on failure and the item's Id
            // on success.
            var id = 0;

            try
            {
                await db.UpdateAsync(item);
                id = item.Id;

            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }

            return id;
        }

        public async Task DeleteImage(int imageIndex, bool isAccountImage)
        {
            // Expects a matching image to exist. The row stays in the table with IsDeleted set, so
            // the image getters and PopulateGlobalImages skip it, while GetUnSyncedImages still
            // returns it.
            var item = await GetImageAsync(imageIndex, isAccountImage);
            SetDeleted(item);
            await db.UpdateAsync(item);
        }

        private void SetDeleted(IModelBase item)
        {
            // DeletedId keeps the original Id alongside the flag, and clearing IsSynced makes
            // GetIsSyncNeeded report true.
            item.DeletedId = item.Id;
            item.IsDeleted = true;
            item.IsSynced = false;
        }

        public async Task<int> GetMaxSyncId()
        {
            int syncId = 0;

            await Init();

            string query = "select Max(SyncId) from Syncs";
            int? maxId = await db.ExecuteScalarAsync<int?>(query);
            // When no row has a SyncId value, the highest row Id is used instead.
            if (maxId.HasValue)
            {
                syncId = maxId.Value;
            }
            else
            {
                query = "select Max(Id) from Syncs";
                syncId = await db.ExecuteScalarAsync<int>(query);
            }

            return syncId;
        }

        public async Task<bool> GetIsSyncNeeded()
        {
            string query = string.Empty;
            bool isSyncNeeded = false;

            try
            {
                // Each listed table is checked for unsynced rows, and any nonzero count sets the
                // result. The names come from this fixed list because they are concatenated into
                // the SQL.
                IEnumerable<string> tableList = new List<string> { "Images" };

                foreach (string tableName in tableList)
                {
                    query = "select Count(*) from " + tableName + " WHERE IsSynced = false";

                    if ((await db.ExecuteScalarAsync<int>(query)) > 0)
                    {
                        isSyncNeeded = true;
                    }
                }
            }
            catch (Exception e)
            {
                // A failure is logged and reported as no sync needed.
                Log.Error(e.Message);
            }

            return isSyncNeeded;
        }

        public async Task<int> AddSync(SyncItem item)
        {
            await db.InsertAsync(item);

            return item.Id;
        }

        public async Task<IEnumerable<ImageItem>> GetCloudNewImages(int localLastSyncID)
        {
            // Example: localLastSyncID 5 returns rows with SyncID 6 and above, deleted ones
            // included.
            return await db.Table<ImageItem>().Where(a => (a.SyncID > localLastSyncID)).ToListAsync();
        }

        public async Task<IEnumerable<ImageItem>> GetUnSyncedImages()
        {
            return await db.Table<ImageItem>().Where(a => (a.IsSynced == false)).ToListAsync();
        }

        public async Task<LocalToSyncRelationItem> GetLocalToSyncRelation(ItemType itemType, int searchedID)
        {
            // Finds the relation row for a local id of the given item type, or null when there is
            // none.
            return await db.Table<LocalToSyncRelationItem>().FirstOrDefaultAsync(r => (r.ItemType == itemType) && (r.LocalID == searchedID));
        }

        public async Task<LocalToSyncRelationItem> GetSyncToLocalRelation(ItemType itemType, int searchedID)
        {
            // The reverse lookup: finds the relation row by sync id, or null.
            return await db.Table<LocalToSyncRelationItem>().FirstOrDefaultAsync(r => (r.ItemType == itemType) && (r.SyncID == searchedID));
        }

        internal async Task<ImageItem> GetImageByKey(int imageIndex)
        {
            await Init();
            // Unlike GetImageAsync, this matches ImageIndex alone, so when an account image and a
            // category image share an index, either one may be returned.
            return await db.Table<ImageItem>().FirstOrDefaultAsync(i => (i.ImageIndex == imageIndex));
        }
    }
}
