/*
 * Two-way merges the app's local data database and image database with copies kept in a OneDrive
 * folder. A caller first asks IsSyncNeeded, then runs PerformSyncAsync, or runs
 * RestoreOneDriveDataAsync to rebuild the cloud from local data. A run marks the folder as busy
 * with a status file, and outside a restore downloads the cloud copies. It then opens a local and
 * a cloud working copy in a sync folder and merges them one entity type at a time: cloud changes
 * into the local copy first, then unsynced local rows into the cloud copy. Key-change records and
 * a local-to-sync ID relation table match rows across the two databases. Merged copies are
 * uploaded and copied back over the local files, and status and progress go out through
 * MessagingCenter.
 */
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces.Services;
using Obleza.Contracts.Messages;
using Obleza.Helpers;
using Obleza.Models;
using Obleza.Models.KeyChanges;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.Generic;
using Serilog;

namespace Obleza.Services
{
    /// <summary>
    /// Every per-run value (database connections, the cancellation source and the progress
    /// counters) lives in fields shared by all methods below. Each run replaces these fields, so
    /// two runs on one instance would share the same databases, token and counters.
    /// </summary>
    public class SyncService
    {
        #region Private Members
        /// <summary>
        /// Supplied by the constructor. IsSyncNeeded checks it for null, while the sync and restore
        /// paths call it without a check.
        /// </summary>
        OneDriveConnectionService _oneDriveService;
        IStorageService _storageService;
        /// <summary>
        /// Platform name from Device.RuntimePlatform, written as DeviceName on every SyncItem
        /// recorded in the sync logs.
        /// </summary>
        string _deviceInfo;

        /// <summary>
        /// Created fresh at the start of DoSyncAsync and RestoreOneDriveDataAsync and read by every
        /// merge loop. It is null before the first run, which is why CancelSync tests it.
        /// </summary>
        CancellationTokenSource _cancelToken;
        /// <summary>
        /// Connection to the app's own data database, opened by InitLocalDBInstances. It is used to
        /// read the last sync id and the sync-needed flag, and is closed before the database files
        /// are backed up and copied.
        /// </summary>
        DatabaseService _localDBService;
        /// <summary>
        /// Working copy of the local data database in the sync folder. Pulled cloud rows and the
        /// relation table are written here, and after a successful upload this file is copied back
        /// over the local database.
        /// </summary>
        DatabaseService _SyncLocalDBService;
        /// <summary>
        /// Cloud data database downloaded into the sync folder. Pushed local rows and key changes
        /// are written here before it is uploaded back to OneDrive.
        /// </summary>
        DatabaseService _SyncCloudDBService;

        /// <summary>
        /// Image counterpart of _localDBService, opened and closed together with it.
        /// </summary>
        ImageDatabaseService _localImageDBService;
        /// <summary>
        /// Image counterparts of the local and cloud sync copies. The local one also holds the
        /// image relation table that GetImagesRelatedID and AddLocalToSyncRelation use.
        /// </summary>
        ImageDatabaseService _SyncLocalImageDBService;
        ImageDatabaseService _SyncCloudImageDBService;

        /// <summary>
        /// Progress state for the data merge. _totalItems is counted once per run, _currentItem
        /// rises per transferred item, and _currentPercent holds the last percent computed, so a
        /// message is sent only when it rises.
        /// </summary>
        int _totalItems;
        int _currentItem;
        int _currentPercent;
        #endregion

        //constructor - get an instance of DependencyService
        public SyncService(OneDriveConnectionService oneDriveService)
        {
            _oneDriveService = oneDriveService;

            // Resolved through the Xamarin.Forms DependencyService, so a platform project must
            // register an IStorageService. All backup, sync-folder preparation and file copying
            // between local and sync paths goes through it.
            _storageService = DependencyService.Get<IStorageService>();

            _deviceInfo = Device.RuntimePlatform;
        }

        /// <summary>
        /// Sends a message indicating whether syncing is happening
        /// </summary>
        /// <param name="isSyncing">bool indicating if syncing is happening</param>
        public void SendIsSyncingMessage(bool isSyncing)
        {
            IsSyncingMessage message = new IsSyncingMessage
            {
                IsSyncing = isSyncing
            };

            // Published under the "IsSyncing" key with this service as sender. Subscribers must
            // use that key and the SyncService sender type to receive it.
            MessagingCenter.Send(this, "IsSyncing", message);
        }

        /// <summary>
        /// Determines if syncing to OneDrive is needed so the user can be prompted before syncing
        /// </summary>
        /// <returns>A SyncInfo containing information on if syncing is needed</returns>
        public async Task<SyncInfo> IsSyncNeeded()
        {
            // Returned as constructed, with none of its properties set here, when there is no
            // internet or no OneDrive service.
            SyncInfo syncInfo = new SyncInfo();

            // Reopens both local databases. They stay open after this method returns, until
            // CloseLocalDatabases or the next InitLocalDBInstances call closes them.
            await InitLocalDBInstances();

            if (Connectivity.NetworkAccess == NetworkAccess.Internet && _oneDriveService != null)
            {
                // The folder id is carried in SyncInfo so PerformSyncAsync can pass it to DoSync
                // for the in-progress check without looking it up again.
                var folderId = await _oneDriveService.GetFolderID();

                LastSyncInfo cloudLastDataSync = await _oneDriveService.GetDataLastSyncInfo();
                // When OneDrive has no last-sync record, the cloud id counts as 0.
                int cloudLastDataSyncID = 0;

                if (cloudLastDataSync != null)
                {
                    cloudLastDataSyncID = cloudLastDataSync.LastSyncID;
                }

                // A failed local read comes back as 0, and a local id of 0 always requests a sync
                // below.
                int localLastDataSyncID = await GetLocalDataLastSyncID(_localDBService);

                LastSyncInfo cloudLastImageSync = await _oneDriveService.GetImageLastSyncInfo();
                int cloudLastImageSyncID = 0;

                if (cloudLastImageSync != null)
                {
                    cloudLastImageSyncID = cloudLastImageSync.LastSyncID;
                }

                int localLastImageSyncID = await GetLocalImageLastSyncID(_localImageDBService);

                if (_localDBService != null && _localImageDBService != null)
                {
                    bool isLocalDataSyncNeeded = await _localDBService.GetIsSyncNeeded();
                    bool isLocalImageSyncNeeded = await _localImageDBService.GetIsSyncNeeded();

                    // Data sync is needed when the ids differ by more than one, or differ at all
                    // while the cloud record reports an upload, or the local database flags
                    // pending changes, or nothing was ever synced locally. Cloud 5 and local 3
                    // syncs; cloud 5 and local 4 syncs only if DataUploaded is true or the local
                    // flag is set; equal ids sync only on the local flag.
                    bool shouldSyncData = Math.Abs(cloudLastDataSyncID - localLastDataSyncID) > 1 || (cloudLastDataSyncID != localLastDataSyncID && cloudLastDataSync != null && cloudLastDataSync.DataUploaded) || isLocalDataSyncNeeded || localLastDataSyncID == 0;
                    // The same four rules, applied to the image database and its own OneDrive
                    // last-sync record.
                    bool shouldSyncImage = Math.Abs(cloudLastImageSyncID - localLastImageSyncID) > 1 || (cloudLastImageSyncID != localLastImageSyncID && cloudLastImageSync != null && cloudLastImageSync.DataUploaded) || isLocalImageSyncNeeded || localLastImageSyncID == 0;

                    // These are only filled when both local databases opened. Otherwise the caller
                    // sees an unset folder id and unset flags.
                    syncInfo.FolderId = folderId;
                    syncInfo.ShouldSyncData = shouldSyncData;
                    syncInfo.ShouldSyncImage = shouldSyncImage;
                }
            }

            return syncInfo;
        }

        /// <summary>
        /// Sends a cancel request only if sync is running
        /// </summary>
        public void CancelSync()
        {
            // The source is replaced at the start of each run, so a cancel after a run ended only
            // marks that finished source.
            if (_cancelToken != null)
            {
                // Passing true makes an exception thrown by a registered callback propagate at
                // once. The sync code polls the token between items, so cancellation takes effect
                // after the current item is written.
                _cancelToken.Cancel(true);
            }
        }

        /// <summary>
        /// Closes both local database instances
        /// </summary>
        /// <returns>Task</returns>
        public async Task CloseLocalDatabases()
        {
            // Each field is nulled after closing, so later null checks here and in DoSync skip it
            // and InitLocalDBInstances builds new instances.
            if (_localDBService != null)
            {
                await _localDBService.Close();
                _localDBService = null;
            }
            if (_localImageDBService != null)
            {
                await _localImageDBService.Close();
                _localImageDBService = null;
            }
        }
        #region DB Methods
        /// <summary>
        /// Initializes DatabaseService instances for both the local database and the local image database
        /// </summary>
        /// <returns>Task</returns>
        async Task InitLocalDBInstances()
        {
            // Closes any earlier instances before replacing them, so repeated calls from
            // IsSyncNeeded and PerformSyncAsync do not leave old connections open.
            if (_localDBService != null)
            {
                await _localDBService.Close();
            }
            if (_localImageDBService != null)
            {
                await _localImageDBService.Close();
            }

            // TargetDatabase.Local selects the app's own database rather than the LocalSync or
            // CloudSync copies in the sync folder.
            _localDBService = new DatabaseService(TargetDatabase.Local);
            await _localDBService.Init();

            _localImageDBService = new ImageDatabaseService(TargetDatabase.Local);
            await _localImageDBService.Init();
        }


        /// <summary>
        /// Returns the last sync ID of the specified local database
        /// </summary>
        /// <returns>int indicating the last sync ID of the specified local database</returns>
        async Task<int> GetLocalDataLastSyncID(DatabaseService dbService)
        {
            // Any exception, including one from a null dbService, is written to the console and 0
            // is returned, which IsSyncNeeded treats as never synced.
            int lastSyncID = 0;

            try
            {
                lastSyncID = await dbService.GetMaxSyncId();
            }
            catch (Exception exc)
            {
                Console.Write(exc.Message);
            }

            return lastSyncID;
        }

        /// <summary>
        /// Returns the last sync ID of the specified local image database
        /// </summary>
        /// <returns>int indicating the last sync ID of the specified local database</returns>
        async Task<int> GetLocalImageLastSyncID(ImageDatabaseService dbService)
        {
            // Same fallback as the data version: a failure yields 0, and 0 makes IsSyncNeeded
            // request an image sync.
            int lastSyncID = 0;

            try
            {
                lastSyncID = await dbService.GetMaxSyncId();
            }
            catch (Exception exc)
            {
                Console.Write(exc.Message);
            }

            return lastSyncID;
        }
        #endregion
        #region Sync Methods
        /// <summary>
        /// Wrapper to perform a synchronization between local and cloud
        /// </summary>
        /// <param name="syncInfo"></param>
        /// <returns></returns>
        public async Task<SyncStatus> PerformSyncAsync(SyncInfo syncInfo)
        {
            SyncStatus syncStatus = SyncStatus.NotStarted;

            // Opened outside the try, so a failure here reaches the caller with no Started or
            // final status message sent.
            await InitLocalDBInstances();

            try
            {
                // Screens learn a sync began before any network or file work starts.
                SendSyncMessage(
                        new SyncStatusMessage
                        {
                            Status = SyncStatus.Started
                        }
                    );

                // DoSyncAsync catches its own errors and closes the local databases, so the catch
                // below only covers what escapes it.
                syncStatus = await DoSyncAsync(syncInfo);
            }
            catch
            {
                syncStatus = SyncStatus.GeneralError;
            }

            //inform the screens a new sync occurred
            SendSyncMessage(
                        new SyncStatusMessage
                        {
                            Status = syncStatus
                        }
                    );

            // The same status was just broadcast, so callers and subscribers see the same result.
            return syncStatus;
        }

        /// <summary>
        /// Performs the actual syncing
        /// </summary>
        /// <param name="syncInfo"></param>
        /// <returns></returns>
        async Task<SyncStatus> DoSyncAsync(SyncInfo syncInfo)
        {
            SyncStatus syncStatus = SyncStatus.Started;

            // A new source per run, so a cancel from an earlier run never stops this one.
            _cancelToken = new CancellationTokenSource();
            try
            {
                // Connectivity is checked again because it may have changed since IsSyncNeeded
                // ran.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    try
                    {
                        // isRestore is false, so DoSync downloads the cloud copies before merging.
                        syncStatus = await DoSync(syncInfo.FolderId, syncInfo.ShouldSyncData, syncInfo.ShouldSyncImage, false);
                    }
                    catch (Exception exc)
                    {
                        Console.WriteLine(exc.Message);
                        syncStatus = SyncStatus.GeneralError;
                    }

                    // IsFirstSync is cleared only after a Completed result, so a failed or
                    // canceled first sync is still treated as the first one next time.
                    if (syncStatus == SyncStatus.Completed && SettingsService.IsFirstSync)
                    {
                        SettingsService.IsFirstSync = false;
                    }
                }
                else
                {
                    syncStatus = SyncStatus.ErrorConnecting;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on every exit path and releases the local instances by nulling their
                // fields, so the next IsSyncNeeded or sync reopens them.
                await CloseLocalDatabases();
            }

            return syncStatus;
        }

        /// <summary>
        /// Syncs the local databases with their OneDrive counterparts unless another device is already syncing
        /// </summary>
        /// <returns>Status of the sync</returns>
        async Task<SyncStatus> DoSync(string folderID, bool shouldSyncData, bool shouldSyncImage, bool isRestore)
        {
            // NotStarted is returned unchanged when neither flag is set, and also when both phases
            // fail without an upload failure or cancellation.
            SyncStatus syncStatus = SyncStatus.NotStarted;
            // An empty id means no status file was uploaded, so the finally block deletes a file
            // only when one was created.
            string syncStatusFileID = string.Empty;

            //abort if another device is syncing
            var lastSyncInProgress = await _oneDriveService.GetSyncInProgressDate(folderID);

            // Proceeds when no in-progress date exists or it is more than three minutes old. A
            // date two minutes old gives SyncInProgressInOtherDevice; one four minutes old lets
            // this run take over.
            if (lastSyncInProgress == DateTime.MinValue || (DateTime.UtcNow - lastSyncInProgress).TotalMinutes > 3)
            {
                int newDataSyncId = 0;
                int newImageSyncId = 0;
                bool dataSynced = false;
                bool imagesSynced = false;
                bool uploadFailed = false;

                try
                {
                    // With both flags false the whole body is skipped and NotStarted is returned.
                    if (shouldSyncImage | shouldSyncData)
                    {
                        // The live local connections are closed so the backup and the copies into
                        // the sync folder work on closed files.
                        if (_localImageDBService != null)
                        {
                            await _localImageDBService.Close();
                        }
                        if (_localDBService != null)
                        {
                            await _localDBService.Close();
                        }

                        // Task.Run moves the synchronous backup off the calling thread.
                        await Task.Run(() => _storageService.PerformBeforeSyncBackup());

                        // The uploaded status file supplies the in-progress date that the check
                        // above reads, so later runs back off for three minutes while this one
                        // works.
                        syncStatusFileID = await _oneDriveService.UploadStatusFile();

                        // When the sync folder cannot be prepared, no merge runs and the result is
                        // GeneralError.
                        if (await _storageService.PrepareLocalSyncFolder())
                        {
                            // Images merge before data. Each phase has its own try, so an image
                            // failure is logged and leaves imagesSynced false while the data phase
                            // still runs.
                            if (shouldSyncImage)
                            {
                                try
                                {
                                    if (isRestore == false)
                                    {
                                        // A restore skips the download, so the cloud copy is not
                                        // fetched after ClearOneDriveData removed the OneDrive
                                        // data.
                                        await _oneDriveService.DownloadImagesDatabase();
                                    }

                                    // Copying the local image database to the sync path produces
                                    // the LocalSync working copy, so the merge never writes to the
                                    // live file.
                                    await Task.Run(() => _storageService.CopyLocalImageDatabaseToSyncPath());

                                    _SyncLocalImageDBService = new ImageDatabaseService(TargetDatabase.LocalSync);
                                    _SyncCloudImageDBService = new ImageDatabaseService(TargetDatabase.CloudSync);

                                    await _SyncLocalImageDBService.Init();
                                    await _SyncCloudImageDBService.Init();

                                    int cloudLastImageSyncID = await GetLastImageSyncID(_SyncCloudImageDBService);
                                    int localLastImageSyncID = await GetLastImageSyncID(_SyncLocalImageDBService);

                                    // The new id is one above the higher of the two logs: cloud 7
                                    // and local 5 give 8. Every row written in this run gets it,
                                    // and the matching queries use it to skip those rows.
                                    newImageSyncId = (cloudLastImageSyncID > localLastImageSyncID ? cloudLastImageSyncID : localLastImageSyncID) + 1;

                                    //nothing synced to the cloud yet - remove the SyncID on all local records
                                    if (cloudLastImageSyncID == 0)
                                    {
                                        await _SyncLocalImageDBService.ClearLocalSyncStatus();
                                    }

                                    // A false result covers both an exception and a cancellation
                                    // thrown inside the merge.
                                    imagesSynced = await SyncImageDatabases(newImageSyncId, localLastImageSyncID, cloudLastImageSyncID);
                                }
                                catch (Exception exc)
                                {
                                    Log.Error(exc.Message);
                                }
                                finally
                                {
                                    // Both image sync copies are closed on every outcome before
                                    // any upload or copy-back touches their files. The null checks
                                    // cover a failure before they were created.
                                    if (_SyncLocalImageDBService != null)
                                    {
                                        await _SyncLocalImageDBService.Close();
                                    }
                                    if (_SyncCloudImageDBService != null)
                                    {
                                        await _SyncCloudImageDBService.Close();
                                    }
                                }
                            }

                            // The data phase follows the same download, copy, open, number and
                            // merge sequence as the image phase, with its own error handling.
                            if (shouldSyncData)
                            {
                                try
                                {
                                    if (isRestore == false)
                                    {
                                        await _oneDriveService.DownloadDatabase();
                                    }

                                    await Task.Run(() => _storageService.CopyLocalDatabaseToSyncPath());

                                    _SyncLocalDBService = new DatabaseService(TargetDatabase.LocalSync);
                                    _SyncCloudDBService = new DatabaseService(TargetDatabase.CloudSync);

                                    await _SyncLocalDBService.Init();
                                    await _SyncCloudDBService.Init();

                                    int cloudLastDataSyncID = await GetLastSyncID(_SyncCloudDBService);
                                    int localLastDataSyncID = await GetLastSyncID(_SyncLocalDBService);

                                    // For example, cloud 12 and local 12 give 13, and a first sync
                                    // with both at 0 gives 1.
                                    newDataSyncId = (cloudLastDataSyncID > localLastDataSyncID ? cloudLastDataSyncID : localLastDataSyncID) + 1;

                                    //nothing synced to the cloud yet - remove the SyncID on all local records
                                    if (cloudLastDataSyncID == 0)
                                    {
                                        await _SyncLocalDBService.ClearLocalSyncStatus();
                                    }

                                    // Merges every entity type in dependency order and records the
                                    // run in the sync logs.
                                    dataSynced = await SyncDataDatabases(newDataSyncId, localLastDataSyncID, cloudLastDataSyncID);
                                }
                                catch (Exception exc)
                                {
                                    Log.Error(exc.Message);
                                }
                                finally
                                {
                                    if (_SyncLocalDBService != null)
                                    {
                                        await _SyncLocalDBService.Close();
                                    }
                                    if (_SyncCloudDBService != null)
                                    {
                                        await _SyncCloudDBService.Close();
                                    }
                                }
                            }

                            // A canceled run uploads nothing, even when one phase already merged.
                            if (_cancelToken.IsCancellationRequested == false)
                            {
                                // Upload happens only for a phase that was requested and merged
                                // without failure.
                                if (shouldSyncImage & imagesSynced)
                                {
                                    // A failed upload sets uploadFailed, which outranks completion
                                    // in the final status.
                                    if (await _oneDriveService.UploadImagesDatabase())
                                    {
                                        // The local image database is replaced by the merged copy
                                        // only after the cloud accepted the same file, so both
                                        // hold the same content.
                                        await Task.Run(() => _storageService.CopySyncImageDatabaseToLocalPath());

                                        // DataUploaded is always true here because this branch
                                        // requires shouldSyncImage. IsSyncNeeded compares this id
                                        // with the local maximum on the next check.
                                        LastSyncInfo imageLastSyncInfo = new LastSyncInfo
                                        {
                                            LastSyncID = newImageSyncId,
                                            DataUploaded = shouldSyncImage
                                        };

                                        await _oneDriveService.UploadImageLastSyncID(imageLastSyncInfo);
                                    }
                                    else
                                    {
                                        uploadFailed = true;
                                    }
                                }

                                if (shouldSyncData & dataSynced)
                                {
                                    if (await _oneDriveService.UploadDatabase())
                                    {
                                        // The app-wide data connection is closed before the merged
                                        // sync copy is copied over the local database file.
                                        await GlobalData.DatabaseService.Close();
                                        await _storageService.CopySyncDatabaseToLocalPath();

                                        LastSyncInfo dataLastSyncInfo = new LastSyncInfo
                                        {
                                            LastSyncID = newDataSyncId,
                                            DataUploaded = shouldSyncData
                                        };

                                        await _oneDriveService.UploadDataLastSyncID(dataLastSyncInfo);
                                    }
                                    else
                                    {
                                        uploadFailed = true;
                                    }
                                }
                            }

                            // Cancellation outranks an upload failure, which outranks completion.
                            // A run where no requested phase merged falls through and keeps
                            // NotStarted.
                            if (_cancelToken.IsCancellationRequested)
                            {
                                syncStatus = SyncStatus.Canceled;
                            }
                            else if (uploadFailed)
                            {
                                syncStatus = SyncStatus.GeneralError;
                            }
                            else if ((shouldSyncData & dataSynced) || (shouldSyncImage & imagesSynced))
                            {
                                DateTime now = DateTime.Now;
                                // Stored as the culture's short date followed by a 24-hour HH:mm
                                // time, using local time rather than UTC.
                                SettingsService.LastSyncText = string.Concat(now.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern)
                                , " "
                                , now.ToString("HH:mm"));

                                syncStatus = SyncStatus.Completed;
                            }
                        }
                        else
                        {
                            // Reached when PrepareLocalSyncFolder returns false.
                            syncStatus = SyncStatus.GeneralError;
                        }
                    }
                }
                catch (Exception exc)
                {
                    syncStatus = SyncStatus.GeneralError;
                    Log.Error(exc.Message);
                }
                finally
                {
                    // Runs on success, failure and cancellation, so this device's status file does
                    // not hold other runs back for the three-minute window.
                    if (syncStatusFileID != string.Empty)
                    {
                        await _oneDriveService.DeleteStatusFile(syncStatusFileID);
                    }
                }
            }
            else
            {
                // Nothing is touched locally or in OneDrive when another run's status file is
                // recent.
                syncStatus = SyncStatus.SyncInProgressInOtherDevice;
            }

            return syncStatus;
        }

        /// <summary>
        /// Status and progress updates all use the "Progress" key, separate from the "IsSyncing"
        /// message.
        /// </summary>
        void SendSyncMessage(SyncStatusMessage message)
        {
            MessagingCenter.Send(this, "Progress", message);
        }

        /// <summary>
        /// No error handling here, unlike GetLocalDataLastSyncID, so a failure propagates to the
        /// data phase's catch in DoSync.
        /// </summary>
        async Task<int> GetLastSyncID(DatabaseService databaseService)
        {
            return await databaseService.GetMaxSyncId();
        }

        /// <summary>
        /// A failure propagates to the image phase's catch in DoSync, leaving imagesSynced false.
        /// </summary>
        async Task<int> GetLastImageSyncID(ImageDatabaseService imageDatabaseService)
        {
            return await imageDatabaseService.GetMaxSyncId();
        }

        async Task<bool> SyncImageDatabases(int newSyncId, int localLastSyncID, int cloudLastSyncID)
        {
            // Stays true when cancellation is requested before the first check; DoSync then reads
            // the token itself. It becomes false only when an exception is caught.
            bool result = true;

            bool dataUploaded = false;
            try
            {
                // GlobalData.SyncStatus is a shared flag that code outside this method can read
                // while images merge.
                if (_cancelToken.IsCancellationRequested == false)
                {
                    GlobalData.SyncStatus = SyncStatus.SyncingImages;
                    dataUploaded = await SyncImages(newSyncId, localLastSyncID, cloudLastSyncID);
                }

                // A canceled merge writes no SyncItem, so neither sync log advances to the new id.
                if (_cancelToken.IsCancellationRequested == false)
                {
                    //add the current sync to sync.db, with the new sync id.
                    await _SyncLocalImageDBService.AddSync(new SyncItem
                    {
                        SyncId = newSyncId,
                        Date = DateTime.Now,
                        DeviceName = _deviceInfo
                    });

                    // The local sync log always records the run, but the cloud log only records it
                    // when local images were pushed.
                    if (dataUploaded)
                    {
                        await _SyncCloudImageDBService.AddSync(new SyncItem
                        {
                            SyncId = newSyncId,
                            Date = DateTime.Now,
                            DeviceName = _deviceInfo
                        });
                    }
                }
            }
            catch (Exception exc)
            {
                // Also catches the OperationCanceledException from SyncImages' per-item checks,
                // turning a cancel into false.
                Console.Write(exc.Message);

                result = false;
            }
            return result;
        }

        /// <summary>
        ///  Returns the sync database pointed by the target
        /// </summary>
        /// <param name="target">Destination sync database</param>
        /// <returns>ImageDatabaseService object associated with the target parameter</returns>
        ImageDatabaseService GetDestinationImagesDatabase(TargetDatabase target)
        {
            // Returns null for any other target, including Local. Callers only pass LocalSync or
            // CloudSync.
            if (target == TargetDatabase.LocalSync)
            {
                return _SyncLocalImageDBService;
            }
            else if (target == TargetDatabase.CloudSync)
            {
                return _SyncCloudImageDBService;
            }
            return null;
        }

        /// <summary>
        /// Syncs the image database with its cloud counterpart
        /// </summary>
        /// <returns>True if data was found for uploading; false otherwise</returns>
        async Task<bool> SyncImages(int newSyncId, int localLastSyncID, int cloudLastSyncID)
        {
            //Get unsynced items from cloud database and get them
            IEnumerable<ImageItem> newCloudItems = await _SyncCloudImageDBService.GetCloudNewImages(localLastSyncID);

            // ImagesFound is sent once, before transfers, only when the cloud has images newer
            // than the local last sync id.
            if (newCloudItems.Count() > 0)
            {
                //inform the user that data was found (when syncing could string higher volumes)
                SendSyncMessage(
                     new SyncStatusMessage
                     {
                         Status = SyncStatus.ImagesFound
                     }
                 );
            }

            // Cloud images go into LocalSync first, and the token is checked after each item so an
            // item is never left half written.
            foreach (var item in newCloudItems)
            {
                await TransferImageItem(newSyncId, item, targetDB: TargetDatabase.LocalSync);
                _cancelToken.Token.ThrowIfCancellationRequested();
            }

            #region Get items modified on the local DB
            // Read after the pull, when pulled rows have already been written with IsSynced true
            // and the new sync id.
            IEnumerable<ImageItem> localModifiedItems = await _SyncLocalImageDBService.GetUnSyncedImages();

            foreach (var item in localModifiedItems)
            {
                await TransferImageItem(newSyncId, item, targetDB: TargetDatabase.CloudSync);
                _cancelToken.Token.ThrowIfCancellationRequested();
            }
            #endregion

            // True only when local images were pushed, which decides whether the cloud sync log
            // gets this run's SyncItem.
            return localModifiedItems.Any();
        }

        /// <summary>
        /// Relations live in the local sync image database. LocalToSync looks up a local index and
        /// returns its cloud index; the other direction returns the local index. For a stored pair
        /// local 4 and cloud 9, (4, LocalToSync) gives 9, (9, SyncToLocal) gives 4, and an unknown
        /// index gives null.
        /// </summary>
        async Task<int?> GetImagesRelatedID(ItemType itemType, int searchedID, SyncDirection direction)
        {
            int? relatedId = null;
            if (direction == SyncDirection.LocalToSync)
            {
                var relation = await _SyncLocalImageDBService.GetLocalToSyncRelation(itemType, searchedID);
                if (relation != null)
                {
                    relatedId = relation.SyncID;
                }
            }
            else
            {
                var relation = await _SyncLocalImageDBService.GetSyncToLocalRelation(itemType, searchedID);
                if (relation != null)
                {
                    relatedId = relation.LocalID;
                }
            }
            return relatedId;
        }

        /// <summary>
        /// Copies one image into the target copy, matching by ImageIndex after translating it
        /// through the relation table.
        /// </summary>
        async Task TransferImageItem(int newSyncId, ImageItem item, TargetDatabase targetDB)
        {
            TargetDatabase destinationDB = targetDB;

            ImageDatabaseService destinationImageDatabase = GetDestinationImagesDatabase(destinationDB);
            int imageIndex = item.ImageIndex;

            // Pushing to CloudSync translates a local index to its cloud index; pulling into
            // LocalSync translates the other way.
            var imageRelatedIdSearch = await GetImagesRelatedID(ItemType.Image, imageIndex,
                targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal);

            if (imageRelatedIdSearch != null)
            {
                imageIndex = (int)imageRelatedIdSearch;
            }

            // An existing destination row is found by the translated index.
            var matchSearch = await destinationImageDatabase.GetImageByKey(imageIndex);
            // An update overwrites only the image bytes and the sync fields. The destination's
            // other columns, including IsDeleted, are kept.
            if (matchSearch != null)
            {
                matchSearch.ImageData = item.ImageData;
                matchSearch.IsSynced = true;
                matchSearch.SyncID = newSyncId;
                await destinationImageDatabase.UpdateItemAsync(matchSearch);
            }
            else
            {
                // A new row copies the source fields, but gets its own Id, the translated index
                // and this run's sync values.
                ImageItem destinationItem = new ImageItem
                {
                    DeletedId = item.DeletedId,
                    ImageData = item.ImageData,
                    ImageFormat = item.ImageFormat,
                    ImageIndex = imageIndex,
                    IsAccountImage = item.IsAccountImage,
                    IsDeleted = item.IsDeleted,
                    IsSynced = item.IsSynced,
                    SyncID = item.SyncID
                };
                // The new Id is one above the destination's current maximum image Id.
                destinationItem.Id = await GetNewId(destinationDB, ItemType.Image);
                destinationItem.ImageIndex = imageIndex;
                destinationItem.IsSynced = true;
                destinationItem.SyncID = newSyncId;

                await destinationImageDatabase.AddItemAsync(destinationItem);

                // A relation is written only when the stored index differs from the source index,
                // so later runs translate it.
                if (destinationItem.ImageIndex != item.ImageIndex)
                {
                    await AddLocalToSyncRelation(targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal,
                                                    ItemType.Image, item.ImageIndex, destinationItem.ImageIndex);

                }
                // When pushing, the local source row is marked synced with the new id so the next
                // run does not push it again.
                if (targetDB == TargetDatabase.CloudSync)
                {
                    item.IsSynced = true;
                    item.SyncID = newSyncId;
                    await _SyncLocalImageDBService.UpdateItemAsync(item);
                }
            }
        }

        /// <summary>
        /// True when a status date exists and is less than three minutes old.
        /// </summary>
        async Task<bool> GetIsSyncInProgress(string folderID)
        {
            var lastSyncInProgress = await _oneDriveService.GetSyncInProgressDate(folderID);

            return lastSyncInProgress != DateTime.MinValue && (DateTime.UtcNow - lastSyncInProgress).TotalMinutes < 3;
        }
        #region RestoreData
        /// <summary>
        /// Replaces the OneDrive data with the local data
        /// </summary>
        /// <returns></returns>
        public async Task<SyncStatus> RestoreOneDriveDataAsync()
        {
            SyncStatus syncStatus = SyncStatus.NotStarted;
            // A new source is needed here too, because DoSync polls the token throughout the
            // merge.
            _cancelToken = new CancellationTokenSource();

            var folderID = await _oneDriveService.GetFolderID();

            #region check if another device is syncing and should abort
            // The same three-minute status-file check as DoSync, done before ClearOneDriveData so
            // a busy folder is left untouched.
            if (await GetIsSyncInProgress(folderID))
            {
                #region send SyncStatus.SyncInProgressInOtherDevice if someone else is already syncing
                syncStatus = SyncStatus.SyncInProgressInOtherDevice;
            }
            else
            {
                #endregion
                #endregion

                //clean up
                await _oneDriveService.ClearOneDriveData(folderID);

                // Both phases are forced on and isRestore is true, so no cloud copies are
                // downloaded after the OneDrive data was cleared.
                syncStatus = await DoSync(folderID, true, true, true);
            }

            // Only the final status is broadcast; this path sends no Started message.
            SendSyncMessage(
                    new SyncStatusMessage
                    {
                        Status = syncStatus
                    }
                );

            return syncStatus;
        }
        #endregion

        /// <summary>
        /// Allocates the next primary key in a sync copy as the destination table's maximum plus
        /// one. Each item type reads its own table, and images read the image database.
        /// </summary>
        async Task<int> GetNewId(TargetDatabase target, ItemType itemType)
        {
            int? id = null;
            int? idLocal = null;

            DatabaseService destinationDatabase = GetDestinationDatabase(target);
            try
            {
                if (itemType == ItemType.Account)
                {
                    id = await destinationDatabase.GetMaxId("Accounts");
                }
                else if (itemType == ItemType.Budget)
                {
                    id = await destinationDatabase.GetMaxId("Budgets");
                }
                else if (itemType == ItemType.Category)
                {
                    id = await destinationDatabase.GetMaxId("Categories");
                }
                else if (itemType == ItemType.Exclusion)
                {
                    id = await destinationDatabase.GetMaxId("RecurringExclusions");
                }
                else if (itemType == ItemType.Recurring)
                {
                    id = await destinationDatabase.GetMaxId("Recurrings");
                }
                else if (itemType == ItemType.Transaction)
                {
                    id = await destinationDatabase.GetMaxId("Transactions");
                }
                else if (itemType == ItemType.Image)
                {
                    // Image Ids come from the image sync copy matching the target, not from the
                    // data database.
                    id = await GetDestinationImagesDatabase(target).GetMaxImageId();
                }
            }
            catch (Exception exc)
            {
                // On failure id stays null, which leads to a result of 1.
                Console.WriteLine(exc.Message);
            }

            int maxID = 0;
            int maxlocalID = 0;
            if (id != null)
            {
                maxID = (int)id;
            }
            if (idLocal != null)
            {
                maxlocalID = (int)idLocal;
            }

            // A destination maximum of 41 gives 42; an empty table or a failed query gives 1.
            return (maxID > maxlocalID ? maxID : maxlocalID) + 1;
        }

        /// <summary>
        /// Returns the sync database pointed by the target
        /// </summary>
        /// <param name="target">Destination sync database</param>
        /// <returns>DatabaseService object associated with the target parameter</returns>
        DatabaseService GetDestinationDatabase(TargetDatabase target)
        {
            // Returns null for any other target, including Local. Every transfer method passes
            // LocalSync or CloudSync.
            if (target == TargetDatabase.LocalSync)
            {
                return _SyncLocalDBService;
            }
            else if (target == TargetDatabase.CloudSync)
            {
                return _SyncCloudDBService;
            }
            return null;
        }


        /// <summary>
        /// Stores a pair so LocalID is always the local sync copy's id and SyncID the cloud copy's
        /// id, whatever the direction. Pushing local 3 as cloud 8 and pulling cloud 8 into local 3
        /// both store LocalID 3 and SyncID 8.
        /// </summary>
        async Task AddLocalToSyncRelation(SyncDirection syncDirection, ItemType itemType, int sourceID, int destinationID)
        {
            int localId;
            int syncId;

            if (syncDirection == SyncDirection.LocalToSync)
            {
                localId = sourceID;
                syncId = destinationID;
            }
            else
            {
                localId = destinationID;
                syncId = sourceID;
            }
            // Image relations go to the image sync copy; every other type goes to the data sync
            // copy. Both tables live on the local side.
            if (itemType != ItemType.Image)
            {
                await _SyncLocalDBService.AddLocalToSyncRelation(new LocalToSyncRelationItem
                {
                    ItemType = itemType,
                    LocalID = localId,
                    SyncID = syncId
                });
            }
            else
            {
                await _SyncLocalImageDBService.AddLocalToSyncRelation(new LocalToSyncRelationItem
                {
                    ItemType = itemType,
                    LocalID = localId,
                    SyncID = syncId
                });
            }
        }
        #region DB Methods
        /// <summary>
        /// Syncs the the items from one sync database to its opossite one
        /// </summary>
        /// <param name="localLastSyncID">Last sync id from local sync database</param>
        /// <param name="cloudLastSyncID">Last sync id from cloud sync database</param>
        /// <returns>True if data was synced; false otherwise</returns>
        async Task<bool> SyncDataDatabases(int newSyncId, int localLastSyncID, int cloudLastSyncID)
        {
            // True means the merge ran without exception or cancellation, even if nothing was
            // transferred.
            bool result = true;

            bool dataUploaded = false;
            bool accountsUploaded = false;
            bool categoriesUploaded = false;
            bool remindersUploaded = false;
            bool exclusionsUploaded = false;
            bool budgetsUploaded = false;
            bool transactionsUploaded = false;

            // The total is counted once before any transfer. _currentItem restarts at zero, and
            // ReportProgress turns it into a percent.
            _totalItems = await GetTotalItemsCount(localLastSyncID);
            _currentItem = 0;

            #region This part needs to be executed in order
            try
            {
                #region Accounts
                // Later types translate foreign keys through relations written by earlier ones.
                // Categories map AccountId, recurrings map category and account, exclusions map
                // RecurringId, and budgets and transactions map categories, so reordering would
                // leave unmapped ids.
                if (_cancelToken.IsCancellationRequested == false)
                {
                    accountsUploaded = await SyncAccounts(newSyncId, localLastSyncID, cloudLastSyncID);
                }
                #endregion

                #region Categories
                if (_cancelToken.IsCancellationRequested == false)
                {
                    // Main categories go first so sub-categories can translate their
                    // ParentCategoryId through relations the main pass just wrote.
                    bool mainUploaded = await SyncMainCategories(newSyncId, localLastSyncID, cloudLastSyncID);
                    bool subUploaded = await SyncChildCategories(newSyncId, localLastSyncID, cloudLastSyncID);

                    // Both category passes always run; the flag is true if either pushed
                    // something.
                    categoriesUploaded = mainUploaded || subUploaded;
                }
                #endregion

                #region Recurrings
                if (_cancelToken.IsCancellationRequested == false)
                {
                    remindersUploaded = await SyncRecurrings(newSyncId, localLastSyncID, cloudLastSyncID);
                }
                #endregion

                #region Exclusions
                if (_cancelToken.IsCancellationRequested == false)
                {
                    exclusionsUploaded = await SyncExclusions(newSyncId, localLastSyncID, cloudLastSyncID);
                }
                #endregion

                #region Budgets
                if (_cancelToken.IsCancellationRequested == false)
                {
                    budgetsUploaded = await SyncBudgets(newSyncId, localLastSyncID, cloudLastSyncID);
                }
                #endregion

                #region Transactions
                if (_cancelToken.IsCancellationRequested == false)
                {
                    transactionsUploaded = await SyncTransactions(newSyncId, localLastSyncID, cloudLastSyncID);
                }
                #endregion

                // Only pushes count, since the cloud log must record the run when the cloud copy
                // gained local changes.
                dataUploaded = accountsUploaded || categoriesUploaded || remindersUploaded || exclusionsUploaded
                                || budgetsUploaded || transactionsUploaded;

                // Same logging rule as images: local log always, cloud log only when data was
                // pushed.
                if (_cancelToken.IsCancellationRequested == false)
                {
                    //add the current sync to sync.db, with the new sync id.
                    await _SyncLocalDBService.AddSync(new SyncItem
                    {
                        SyncId = newSyncId,
                        Date = DateTime.Now,
                        DeviceName = _deviceInfo
                    });

                    if (dataUploaded)
                    {
                        await _SyncCloudDBService.AddSync(new SyncItem
                        {
                            SyncId = newSyncId,
                            Date = DateTime.Now,
                            DeviceName = _deviceInfo
                        });
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Raised by ThrowIfCancellationRequested inside any per-type loop, so the
                // remaining types are skipped and the phase reports false.
                result = false;
            }
            catch (Exception exc)
            {
                Console.Write(exc.Message);
                result = false;
            }
            #endregion

            return result;
        }
        #region Main Items
        #region Accounts
        /// <summary>
        /// Applies cloud renames to the local copy, pulls cloud accounts newer than
        /// localLastSyncID, then pushes unsynced local accounts. It returns whether any local
        /// accounts were pushed.
        /// </summary>
        async Task<bool> SyncAccounts(int newSyncId, int localLastSyncID, int cloudLastSyncID)
        {
            //from cloud database
            #region Get key changes from cloud database
            IEnumerable<AccountItemKeyChange> accountsKeyChanges = await _SyncCloudDBService.GetAccountsKeyChanges(localLastSyncID);

            // Key changes newer than the local last sync id are renames made on other devices,
            // applied first so the pull below can find the renamed rows.
            foreach (var keyChange in accountsKeyChanges)
            {
                AccountItem localMatch = null;

                // GetPreviousAccount finds the local account this key change refers to; no match
                // means the change is skipped.
                localMatch = await _SyncLocalDBService.GetPreviousAccount(keyChange);

                if (localMatch != null)
                {
                    // Name and PreviousName both take the new name, so the row looks unrenamed
                    // locally and the pull below matches it under that name.
                    localMatch.Name = keyChange.NewName;
                    localMatch.PreviousName = keyChange.NewName;

                    await _SyncLocalDBService.UpdateItemAsync(localMatch);
                }
            }
            #endregion

            #region Get items inserted or modified on cloud database
            // Cloud accounts newer than the local last sync id are pulled into LocalSync.
            IEnumerable<AccountItem> newCloudAccounts = await _SyncCloudDBService.GetNewCloudAccounts(localLastSyncID);

            foreach (var account in newCloudAccounts)
            {
                await TransferAccountItem(newSyncId, account, targetDB: TargetDatabase.LocalSync);

                _cancelToken.Token.ThrowIfCancellationRequested();
            }
            #endregion

            #region Get items modified on the local DB
            // Read after the pull, so rows just pulled carry IsSynced true and the new sync id.
            IEnumerable<AccountItem> localModifiedAccounts = await _SyncLocalDBService.GetUnsyncedAccounts();

            foreach (var account in localModifiedAccounts)
            {
                await TransferAccountItem(newSyncId, account, targetDB: TargetDatabase.CloudSync);

                _cancelToken.Token.ThrowIfCancellationRequested();
            }
            #endregion

            // True when local accounts were pushed, which feeds the cloud sync log decision.
            return localModifiedAccounts.Any();
        }

        /// <summary>
        /// Accounts are identified by name. The source is matched in the target copy under its
        /// previous name, then updated or added, and the relation table keeps the two ids linked.
        /// </summary>
        async Task TransferAccountItem(int newSyncId, AccountItem item, TargetDatabase targetDB)
        {
            TargetDatabase destinationDB = targetDB;

            DatabaseService destinationDatabase = GetDestinationDatabase(destinationDB);

            // A renamed account is looked up under its old name. PreviousName "Cash" with Name
            // "Wallet" searches for "Cash"; a null or empty PreviousName searches for Name.
            string prevAccountName = item.PreviousName != null && item.PreviousName != "" ? item.PreviousName : item.Name;

            // Matches a live row not yet written in this run (SyncID differs from newSyncId), or a
            // deleted row with the same DeletedId. The SyncID test stops a pushed row from
            // matching a row this run just pulled.
            var existingAccount = await destinationDatabase.DB.Table<AccountItem>()
                .FirstOrDefaultAsync(a => a.Name == prevAccountName
                                      && ((a.IsDeleted == false && a.SyncID != newSyncId) || (a.IsDeleted == item.IsDeleted && a.DeletedId == item.DeletedId)));

            if (existingAccount != null) //UPDATE and DELETE
            {
                // Pushing a renamed account records a key change in the cloud copy, which other
                // runs apply in SyncAccounts.
                if (targetDB == TargetDatabase.CloudSync && item.Name != item.PreviousName)
                {
                    await _SyncCloudDBService.AddAccountsKeyChange(
                    new AccountItemKeyChange
                    {
                        SyncID = newSyncId,
                        PrevName = item.PreviousName,
                        NewName = item.Name
                    });
                }

                // Different ids for the same account are linked so later types can translate
                // AccountId between copies.
                if (existingAccount.Id != item.Id) //add relation in localTosync
                {
                    await AddLocalToSyncRelation(targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal,
                                                    ItemType.Account, item.Id, existingAccount.Id);
                }

                // Copy brings the source values across; the sync fields are then overwritten and
                // PreviousName is reset so the new name becomes the match key.
                existingAccount.Copy(item);
                existingAccount.IsSynced = true;
                existingAccount.SyncID = newSyncId;
                existingAccount.PreviousName = existingAccount.Name;

                if (destinationDB == TargetDatabase.LocalSync)
                {
                    await _SyncLocalDBService.UpdateItemAsync(existingAccount);
                }
                else
                {
                    await _SyncCloudDBService.UpdateItemAsync(existingAccount);
                }
            }
            else //ADD
            {
                // New rows get the next Id in the target copy rather than the source Id, because
                // that Id may already be taken there.
                AccountItem destAccount = new AccountItem();
                destAccount.Copy(item);
                destAccount.Id = await GetNewId(destinationDB, ItemType.Account);
                destAccount.IsSynced = true;
                destAccount.SyncID = newSyncId;
                destAccount.PreviousName = destAccount.Name;
                int sourceAccountID = item.Id;

                if (destinationDB == TargetDatabase.LocalSync)
                {
                    await _SyncLocalDBService.AddItemAsync(destAccount);
                }
                else
                {
                    await _SyncCloudDBService.AddItemAsync(destAccount);
                }

                // The relation is only written for a non-negative Id that differs from the source
                // Id.
                if (destAccount.Id >= 0 && destAccount.Id != sourceAccountID)
                {
                    await AddLocalToSyncRelation(targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal,
                                                 ItemType.Account, sourceAccountID, destAccount.Id);
                }
            }
            // Pushed source rows are marked synced locally, with PreviousName reset so the rename
            // is not reported again.
            if (targetDB == TargetDatabase.CloudSync)
            {
                item.IsSynced = true;
                item.SyncID = newSyncId;
                item.PreviousName = item.Name;

                await _SyncLocalDBService.UpdateItemAsync(item);
            }
            else
            {
                // Pulling a default account clears the flag on any other local account with a
                // different name, keeping one default. A pulled default "Bank" unsets a local
                // default "Cash".
                if (item.IsDefault)
                {
                    var defaultAccount = await _SyncLocalDBService.DB.Table<AccountItem>().FirstOrDefaultAsync(a => a.Name != item.Name && a.IsDefault == true);
                    if (defaultAccount != null)
                    {
                        defaultAccount.IsDefault = false;
                        await _SyncLocalDBService.UpdateItemAsync(defaultAccount);
                    }
                }
            }
            // Each transferred account counts one step toward the progress percent.
            await ReportProgress(SyncStatus.SyncingAccounts);
        }
        #endregion
        #region Categories
        /// <summary>
        /// Applies cloud category key changes, pulls main categories newer than localLastSyncID,
        /// then pushes unsynced local ones. It returns whether any were pushed.
        /// </summary>
        async Task<bool> SyncMainCategories(int newSyncId, int localLastSyncID, int cloudLastSyncID)
        {
            IEnumerable<CategoryItem> newCloudCategories = new List<CategoryItem>();

            //Get key changes
            IEnumerable<CategoryItemKeyChange> categoriesKeyChanges = await _SyncCloudDBService.GetCategoriesKeyChanges(localLastSyncID);
            // Key-change parent ids are cloud ids, so both the old and new parent are translated
            // to local ids before matching.
            foreach (var keyChange in categoriesKeyChanges)
            {
                CategoryItem localMatch = null;

                //prev category IDs
                int? prevParentCategoryID = keyChange.PrevParentID;
                if (prevParentCategoryID != null)
                {
                    int? relatedPrevParentID = await GetRelatedID(ItemType.Category, (int)prevParentCategoryID, SyncDirection.SyncToLocal);
                    if (relatedPrevParentID != null)
                    {
                        prevParentCategoryID = relatedPrevParentID;
                    }
                }
                //new Category IDs
                int? newParentCategoryID = keyChange.NewParentID;
                if (newParentCategoryID != null)
                {
                    int? relatedNewParentID = await GetRelatedID(ItemType.Category, (int)newParentCategoryID, SyncDirection.SyncToLocal);
                    if (relatedNewParentID != null)
                    {
                        newParentCategoryID = relatedNewParentID;
                    }
                }
                //get the match using the prev category ids
                localMatch = await _SyncLocalDBService.DB.Table<CategoryItem>().FirstOrDefaultAsync(c => c.PreviousName == keyChange.PrevName && c.PrevParentCategoryId == prevParentCategoryID &&
                                                                                                    c.PrevTransactionType == keyChange.PrevTransactionType && c.IsDeleted == false);

                // A matched local row takes the new key values into both current and previous
                // fields, so the pull below finds it by its new key.
                if (localMatch != null)
                {
                    localMatch.Name = keyChange.NewName;
                    localMatch.ParentCategoryId = newParentCategoryID;
                    localMatch.TransactionType = keyChange.NewTransactionType;
                    localMatch.PreviousName = keyChange.NewName;
                    localMatch.PrevParentCategoryId = newParentCategoryID;
                    localMatch.PrevTransactionType = keyChange.NewTransactionType;

                    await _SyncLocalDBService.UpdateItemAsync(localMatch);
                }
            }
            //Get new items inserted or modified on cloud database
            newCloudCategories = await _SyncCloudDBService.GetNewCloudMainCategories(localLastSyncID);

            // Cloud main categories are pulled before local ones are pushed, so pushes match
            // against an up-to-date cloud copy.
            foreach (var category in newCloudCategories)
            {
                await TransferCategoryItem(newSyncId, category, targetDB: TargetDatabase.LocalSync);
                _cancelToken.Token.ThrowIfCancellationRequested();
            }

            IEnumerable<CategoryItem> localModifiedCategories = new List<CategoryItem>();

            //Get modified items on the local DB
            localModifiedCategories = await _SyncLocalDBService.GetUnsyncedMainCategories();

            // Read after the pull, when pulled rows are already marked synced with the new id.
            foreach (var category in localModifiedCategories)
            {
                await TransferCategoryItem(newSyncId, category, targetDB: TargetDatabase.CloudSync);
                _cancelToken.Token.ThrowIfCancellationRequested();
            }

            return localModifiedCategories.Any();
        }

        /// <summary>
        /// Same pull-then-push pattern for sub-categories. There is no key-change pass, since
        /// SyncMainCategories already applied every category key change.
        /// </summary>
        async Task<bool> SyncChildCategories(int newSyncId, int localLastSyncID, int cloudLastSyncID)
        {
            IEnumerable<CategoryItem> newCloudCategories = new List<CategoryItem>();

            #region Get items inserted or modified on cloud database
            newCloudCategories = await _SyncCloudDBService.GetNewCloudSubCategories(localLastSyncID);

            foreach (var category in newCloudCategories)
            {
                await TransferCategoryItem(newSyncId, category, targetDB: TargetDatabase.LocalSync);
                _cancelToken.Token.ThrowIfCancellationRequested();
            }
            #endregion

            IEnumerable<CategoryItem> localModifiedCategories = new List<CategoryItem>();

            #region Get items modified on the local DB
            localModifiedCategories = await _SyncLocalDBService.GetUnsyncedSubCategories();

            foreach (var category in localModifiedCategories)
            {
                await TransferCategoryItem(newSyncId, category, targetDB: TargetDatabase.CloudSync);
                _cancelToken.Token.ThrowIfCancellationRequested();
            }
            #endregion

            return localModifiedCategories.Any();
        }

        /// <summary>
        /// A category is identified by previous name, account, previous parent and previous
        /// transaction type. Every id is translated into the target copy before the lookup.
        /// </summary>
        async Task TransferCategoryItem(int newSyncId, CategoryItem item, TargetDatabase targetDB)
        {
            TargetDatabase destinationDB = targetDB;

            DatabaseService destinationDatabase = GetDestinationDatabase(destinationDB);

            //prev prevName, prevParentID
            string prevName = item.PreviousName != "" ? item.PreviousName : item.Name;
            // PrevTransactionType is used as it stands, with no fallback to TransactionType.
            TransactionType prevTransactionType = item.PrevTransactionType;
            // The previous parent is translated in the transfer direction, so it can be compared
            // with ParentCategoryId in the target copy.
            int? prevParentID = item.PrevParentCategoryId;
            if (prevParentID != null)
            {
                int? relatedPrevParentID = await GetRelatedID(ItemType.Category, (int)prevParentID, targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal);
                if (relatedPrevParentID != null)
                {
                    prevParentID = relatedPrevParentID;
                }
            }

            int accountId = item.AccountId;

            // Without a relation the source AccountId is used unchanged, which holds when both
            // copies gave the account the same Id.
            int? searchAccountId = await GetRelatedID(ItemType.Account, item.AccountId, targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal);

            if (searchAccountId != null)
            {
                accountId = (int)searchAccountId;
            }

            int? newParentID = item.ParentCategoryId;
            if (newParentID != null)
            {
                // The new parent is translated the same way and is what the target row and the key
                // change receive.
                int? relatedNewParentID = await GetRelatedID(ItemType.Category, (int)newParentID, targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal);
                if (relatedNewParentID != null)
                {
                    newParentID = relatedNewParentID;
                }
            }

            // The same filter pattern as accounts: a live row not yet written in this run, or a
            // deleted row with the same DeletedId.
            var existingCategory = await destinationDatabase.DB.Table<CategoryItem>()
                .FirstOrDefaultAsync(c => c.Name == prevName && c.AccountId == accountId && c.ParentCategoryId == prevParentID && c.TransactionType == prevTransactionType
                                     && ((c.IsDeleted == false && c.SyncID != newSyncId) || (c.IsDeleted == item.IsDeleted && c.DeletedId == item.DeletedId)));

            if (existingCategory != null) //UPDATE and DELETE
            {
                // Matching a target row that is itself unsynced adds an extra progress step on top
                // of the one ReportProgress adds.
                if (existingCategory.IsSynced == false)
                    _currentItem++;

                if (targetDB == TargetDatabase.CloudSync)
                {
                    // Any change to name, transaction type or parent is recorded, with both
                    // parents already in cloud ids, so SyncMainCategories can translate them back.
                    if (item.Name != item.PreviousName || item.TransactionType != item.PrevTransactionType || item.ParentCategoryId != item.PrevParentCategoryId)
                        await _SyncCloudDBService.AddCategoriesKeyChange(
                            new CategoryItemKeyChange
                            {
                                SyncID = newSyncId,
                                PrevName = item.PreviousName,
                                NewName = item.Name,
                                PrevParentID = prevParentID,
                                NewParentID = newParentID,
                                PrevTransactionType = prevTransactionType,
                                NewTransactionType = item.TransactionType
                            });
                }

                //related ids
                if (existingCategory.Id != item.Id) //add relation in localTosync
                {
                    // Links source and target ids so children, budgets, recurrings and
                    // transactions can translate this category.
                    await AddLocalToSyncRelation(targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal,
                                                    ItemType.Category, item.Id, existingCategory.Id);
                }

                // After Copy, the parent is overwritten with the translated id and every previous
                // field is reset to the current values.
                existingCategory.Copy(item);
                existingCategory.ParentCategoryId = newParentID;
                existingCategory.IsSynced = true;
                existingCategory.SyncID = newSyncId;
                existingCategory.PreviousName = existingCategory.Name;
                existingCategory.PrevParentCategoryId = existingCategory.ParentCategoryId;
                existingCategory.PrevTransactionType = existingCategory.TransactionType;

                if (destinationDB == TargetDatabase.LocalSync)
                {
                    await _SyncLocalDBService.UpdateItemAsync(existingCategory);
                }
                else
                {
                    await _SyncCloudDBService.UpdateItemAsync(existingCategory);
                }
            }
            else //ADD
            {
                // A new category gets a fresh Id, the translated account and parent, and previous
                // fields equal to the current ones.
                CategoryItem destCategory = new CategoryItem();
                destCategory.Copy(item);
                destCategory.Id = await GetNewId(destinationDB, ItemType.Category);
                destCategory.AccountId = accountId;
                destCategory.ParentCategoryId = newParentID;
                destCategory.IsSynced = true;
                destCategory.SyncID = newSyncId;
                destCategory.PreviousName = destCategory.Name;
                destCategory.PrevParentCategoryId = destCategory.ParentCategoryId;
                destCategory.PrevTransactionType = destCategory.TransactionType;

                int sourceCategoryID = item.Id;

                if (destinationDB == TargetDatabase.LocalSync)
                {
                    await _SyncLocalDBService.AddItemAsync(destCategory);
                }
                else
                {
                    await _SyncCloudDBService.AddItemAsync(destCategory);
                }

                // The relation is written only when the fresh Id differs from the source Id.
                if (destCategory.Id != sourceCategoryID)
                {
                    await AddLocalToSyncRelation(targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal,
                                                    ItemType.Category, sourceCategoryID, destCategory.Id);
                }
            }
            // Pushed local rows are marked synced, with previous fields reset so the key change is
            // not recorded again.
            if (targetDB == TargetDatabase.CloudSync)
            {
                item.IsSynced = true;
                item.SyncID = newSyncId;
                item.PreviousName = item.Name;
                item.PrevParentCategoryId = item.ParentCategoryId;
                item.PrevTransactionType = item.TransactionType;

                await _SyncLocalDBService.UpdateItemAsync(item);
            }
            // Counts one progress step for this category.
            await ReportProgress(SyncStatus.SyncingCategories);
        }
        #endregion
        #endregion
        #region Movement Items
        #region Recurrings
        /// <summary>
        /// Applies cloud recurring key changes, pulls newer cloud recurrings, then pushes unsynced
        /// local ones. It returns whether any were pushed.
        /// </summary>
        async Task<bool> SyncRecurrings(int newSyncId, int localLastSyncID, int cloudLastSyncID)
        {
            IEnumerable<RecurringItem> newCloudRecurrings = new List<RecurringItem>();

            #region Get key changes
            IEnumerable<RecurringItemKeyChange> recurringsKeyChanges = await _SyncCloudDBService.GetRecurringsKeyChanges(localLastSyncID);

            foreach (var keyChange in recurringsKeyChanges)
            {
                RecurringItem localMatch = null;

                // Key-change category ids are cloud ids and may be null. Each is translated to a
                // local id when a relation exists.
                int? prevCategoryId = keyChange.PrevCategoryID;
                if (prevCategoryId != null)
                {
                    int? relatedPrevCategoryId = await GetRelatedID(ItemType.Category, (int)prevCategoryId, SyncDirection.SyncToLocal);
                    if (relatedPrevCategoryId != null)
                    {
                        prevCategoryId = relatedPrevCategoryId;
                    }
                }
                int? newCategoryId = keyChange.NewCategoryID;
                if (newCategoryId != null)
                {
                    int? relatedNewCategoryId = await GetRelatedID(ItemType.Category, (int)newCategoryId, SyncDirection.SyncToLocal);
                    if (relatedNewCategoryId != null)
                    {
                        newCategoryId = relatedNewCategoryId;
                    }
                }

                // Synced rows keep -1 in PrevCategoryId for "no category", where the key change
                // holds null.
                int prevCategoryMatch = prevCategoryId ?? -1;
                localMatch = await _SyncLocalDBService.DB.Table<RecurringItem>().FirstOrDefaultAsync(r => r.PrevLoanName == keyChange.PrevLoanName && r.PrevCategoryId == prevCategoryMatch &&
                                                                                                   r.PrevFrequency == keyChange.PrevFrequency && r.PrevInitialDate == keyChange.PrevInitialDate && r.IsDeleted == false);

                // Current and previous fields both take the new key values, so the pull below can
                // match the row by them.
                if (localMatch != null)
                {
                    localMatch.CategoryId = newCategoryId;
                    localMatch.Frequency = keyChange.NewFrequency;
                    localMatch.InitialDate = keyChange.NewInitialDate;
                    // A null new category is stored as -1 in PrevCategoryId, following the same
                    // rule as the matching above.
                    localMatch.PrevCategoryId = newCategoryId == null ? -1 : (int)newCategoryId;
                    localMatch.PrevFrequency = keyChange.NewFrequency;
                    localMatch.PrevInitialDate = keyChange.NewInitialDate;
                    // The loan name and its previous value take the new name, like the other
                    // previous fields.
                    localMatch.LoanName = keyChange.NewLoanName;
                    localMatch.PrevLoanName = keyChange.NewLoanName;

                    await _SyncLocalDBService.UpdateItemAsync(localMatch);
                }
            }
            #endregion

            #region Get items inserted or modified on cloud database
            // Pulled after key changes, so renamed recurrings already carry their new key locally.
            newCloudRecurrings = await _SyncCloudDBService.GetNewCloudRecurrings(localLastSyncID);

            foreach (var recurring in newCloudRecurrings)
            {
                await TransferRecurringItem(newSyncId, recurring, targetDB: TargetDatabase.LocalSync);
                _cancelToken.Token.ThrowIfCancellationRequested();
            }
            #endregion

            IEnumerable<RecurringItem> localModifiedRecurrings = new List<RecurringItem>();

            #region Get items modified on the local DB
            // Read after the pull, so pulled rows are already marked synced.
            localModifiedRecurrings = await _SyncLocalDBService.GetUnsyncedRecurrings();

            foreach (var recurring in localModifiedRecurrings)
            {
                await TransferRecurringItem(newSyncId, recurring, targetDB: TargetDatabase.CloudSync);
                _cancelToken.Token.ThrowIfCancellationRequested();
            }
            #endregion

            return localModifiedRecurrings.Any();
        }

        /// <summary>
        /// A recurring is identified by account, category, loan name, frequency and initial date.
        /// The previous values, translated into the target copy, are used to find the row to
        /// update.
        /// </summary>
        async Task TransferRecurringItem(int newSyncId, RecurringItem item, TargetDatabase targetDB)
        {
            TargetDatabase destinationDB = targetDB;

            DatabaseService destinationDatabase = GetDestinationDatabase(destinationDB);

            //prev variables
            bool isInitialized = item.PrevInitialDate != DateTime.MinValue;

            // A PrevInitialDate of DateTime.MinValue means the previous fields were never set, so
            // the current values serve as the match key.
            DateTime prevInitialDate = isInitialized ? item.PrevInitialDate : item.InitialDate;
            BillFrequency prevFrequency = isInitialized ? item.PrevFrequency : item.Frequency;
            string prevLoanName = isInitialized ? item.PrevLoanName : item.LoanName;

            int? prevCategoryId = isInitialized ? item.PrevCategoryId : item.CategoryId;

            // -1 is the stored form of no category, turned back into null for matching and
            // translation.
            if (prevCategoryId == -1)
            {
                prevCategoryId = null;
            }

            var newCategoryId = item.CategoryId;

            //related categories
            if (prevCategoryId != null)
            {
                int? searchCategoryId = await GetRelatedID(ItemType.Category, (int)prevCategoryId, targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal);
                // A null lookup compares false with >= 0, so an unmapped category keeps its source
                // id.
                if (searchCategoryId >= 0)
                {
                    prevCategoryId = searchCategoryId;
                }
            }
            if (newCategoryId != null)
            {
                int? searchCategoryId = await GetRelatedID(ItemType.Category, (int)newCategoryId, targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal);
                if (searchCategoryId >= 0)
                {
                    newCategoryId = searchCategoryId;
                }
            }

            var accountId = item.AccountId;
            // AccountId is nullable here, so the lookup only runs when an account is set.
            if (accountId != null)
            {
                int? searchAccountId = await GetRelatedID(ItemType.Account, (int)accountId, targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal);
                if (searchAccountId >= 0)
                {
                    accountId = searchAccountId;
                }
            }

            //Recurring match
            var existingRecurring = await destinationDatabase.DB.Table<RecurringItem>()
                .FirstOrDefaultAsync(r => r.AccountId == accountId && r.CategoryId == prevCategoryId && r.LoanName == prevLoanName && r.Frequency == prevFrequency && r.InitialDate == prevInitialDate &&
                                         ((r.IsDeleted == false && r.SyncID != newSyncId) || (r.IsDeleted == item.IsDeleted && r.DeletedId == item.DeletedId)));

            // Matched with the same rule as the other types: a live row not yet written in this
            // run, or a deleted row with the same DeletedId.
            if (existingRecurring != null) //UPDATE and DELETE
            {
                if (targetDB == TargetDatabase.CloudSync)
                {
                    // The key change carries translated category ids but raw previous frequency,
                    // loan name and date, which SyncRecurrings matches against local previous
                    // fields.
                    if (item.CategoryId != item.PrevCategoryId || item.LoanName != item.PrevLoanName || item.Frequency != item.PrevFrequency || item.InitialDate != item.PrevInitialDate)
                        await _SyncCloudDBService.AddRecurringsKeyChange(
                            new RecurringItemKeyChange
                            {
                                SyncID = newSyncId,
                                PrevCategoryID = prevCategoryId,
                                NewCategoryID = newCategoryId,
                                PrevFrequency = item.PrevFrequency,
                                NewFrequency = item.Frequency,
                                PrevLoanName = item.PrevLoanName,
                                NewLoanName = item.LoanName,
                                PrevInitialDate = item.PrevInitialDate,
                                NewInitialDate = item.InitialDate
                            });
                }

                if (existingRecurring.Id != item.Id) //add relation in localTosync
                {
                    // Links the ids so exclusions can translate their RecurringId.
                    await AddLocalToSyncRelation(targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal,
                                                    ItemType.Recurring, item.Id, existingRecurring.Id);
                }

                // After Copy, the category is replaced with the translated id and previous fields
                // are reset, with -1 for no category.
                existingRecurring.Copy(item);
                existingRecurring.CategoryId = newCategoryId;
                existingRecurring.IsSynced = true;
                existingRecurring.SyncID = newSyncId;

                existingRecurring.PrevCategoryId = existingRecurring.CategoryId == null ? -1 : (int)existingRecurring.CategoryId;
                existingRecurring.PrevInitialDate = existingRecurring.InitialDate;
                existingRecurring.PrevFrequency = existingRecurring.Frequency;
                existingRecurring.PrevLoanName = existingRecurring.LoanName;

                if (destinationDB == TargetDatabase.LocalSync)
                {
                    await _SyncLocalDBService.UpdateItemAsync(existingRecurring);
                }
                else
                {
                    await _SyncCloudDBService.UpdateItemAsync(existingRecurring);
                }
            }
            else //ADD
            {
                // New rows get a fresh Id plus translated account and category, with previous
                // fields set to the current values.
                RecurringItem destRecurring = new RecurringItem();
                destRecurring.Copy(item);
                destRecurring.Id = await GetNewId(destinationDB, ItemType.Recurring);
                destRecurring.AccountId = accountId;
                destRecurring.CategoryId = newCategoryId;
                destRecurring.IsSynced = true;
                destRecurring.SyncID = newSyncId;

                destRecurring.PrevCategoryId = destRecurring.CategoryId == null ? -1 : (int)destRecurring.CategoryId;
                destRecurring.PrevInitialDate = destRecurring.InitialDate;
                destRecurring.PrevFrequency = destRecurring.Frequency;
                destRecurring.PrevLoanName = destRecurring.LoanName;

                int sourceRecurringID = item.Id;

                if (destinationDB == TargetDatabase.LocalSync)
                {
                    await _SyncLocalDBService.AddItemAsync(destRecurring);
                }
                else
                {
                    await _SyncCloudDBService.AddItemAsync(destRecurring);
                }

                // The relation is written only when the fresh Id differs from the source Id.
                if (destRecurring.Id != sourceRecurringID)
                {
                    await AddLocalToSyncRelation(targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal,
                                                    ItemType.Recurring, sourceRecurringID, destRecurring.Id);
                }
            }
            // Pushed local rows get their previous fields reset so the same change is not reported
            // again.
            if (targetDB == TargetDatabase.CloudSync)
            {
                item.IsSynced = true;
                item.SyncID = newSyncId;

                item.PrevCategoryId = item.CategoryId == null ? -1 : (int)item.CategoryId;
                item.PrevInitialDate = item.InitialDate;
                item.PrevFrequency = item.Frequency;
                item.PrevLoanName = item.LoanName;

                await _SyncLocalDBService.UpdateItemAsync(item);
            }
            await ReportProgress(SyncStatus.SyncingRecurrings);
        }
        #endregion
        #region Exclusions
        /// <summary>
        /// Applies cloud exclusion key changes, pulls newer cloud exclusions, then pushes unsynced
        /// local ones. It returns whether any were pushed.
        /// </summary>
        async Task<bool> SyncExclusions(int newSyncId, int localLastSyncID, int cloudLastSyncID)
        {
            IEnumerable<RecurringExclusionItem> newcloudExclusions = new List<RecurringExclusionItem>();

            #region Get key changes
            IEnumerable<RecurringExclusionItemKeyChange> exclusionsKeyChanges = await _SyncCloudDBService.GetExclusionsKeyChanges(localLastSyncID);

            foreach (var keyChange in exclusionsKeyChanges)
            {
                RecurringExclusionItem localMatch = null;

                int recurringId = keyChange.RecurringID;
                // The recurring id in a key change is a cloud id, translated to the local id when
                // a relation exists.
                var relationcheck = await GetRelatedID(ItemType.Recurring, keyChange.RecurringID, SyncDirection.SyncToLocal);
                if (relationcheck != null)
                {
                    recurringId = (int)relationcheck;
                }

                // Matches on the local recurring and every previous exclusion field, limited to
                // rows that are not deleted.
                localMatch = await _SyncLocalDBService.DB.Table<RecurringExclusionItem>().FirstOrDefaultAsync(e => e.RecurringId == recurringId 
                && e.PrevExcludedMonth == keyChange.PrevExcludedMonth && e.PrevExcludedRangeStart == keyChange.PrevExcludedRangeStart 
                && e.PrevExcludedRangeEnd == keyChange.PrevExcludedRangeEnd && e.PrevExclusionType == keyChange.PrevExclusionType && e.IsDeleted == false);

                if (localMatch != null)
                {
                    // Current and previous fields both take the new values, so the pull below
                    // matches the row.
                    localMatch.ExclusionType = keyChange.NewExclusionType;
                    localMatch.ExcludedMonth = keyChange.NewExcludedMonth;
                    localMatch.ExcludedRangeStart = keyChange.NewExcludedRangeStart;
                    localMatch.ExcludedRangeEnd = keyChange.NewExcludedRangeEnd;
                    localMatch.PrevExclusionType = keyChange.NewExclusionType;
                    localMatch.PrevExcludedMonth = keyChange.NewExcludedMonth;
                    localMatch.PrevExcludedRangeStart = keyChange.NewExcludedRangeStart;
                    localMatch.PrevExcludedRangeEnd = keyChange.NewExcludedRangeEnd;

                    await _SyncLocalDBService.UpdateItemAsync(localMatch);
                }
            }
            #endregion

            #region Get items inserted or modified on cloud database
            // Pulled after key changes, so changed exclusions already carry their new key locally.
            newcloudExclusions = await _SyncCloudDBService.GetNewCloudRecurringExclusions(localLastSyncID);

            foreach (var exclusion in newcloudExclusions)
            {
                await TransferExclusionItem(newSyncId, exclusion, targetDB: TargetDatabase.LocalSync);
                _cancelToken.Token.ThrowIfCancellationRequested();
            }
            #endregion

            IEnumerable<RecurringExclusionItem> localModifiedExclusions = new List<RecurringExclusionItem>();

            #region Get items modified on the local DB
            // Read after the pull, so pulled rows are already marked synced.
            localModifiedExclusions = await _SyncLocalDBService.GetUnsyncedRecurringExclusions();

            foreach (var exclusion in localModifiedExclusions)
            {
                await TransferExclusionItem(newSyncId, exclusion, targetDB: TargetDatabase.CloudSync);
                _cancelToken.Token.ThrowIfCancellationRequested();
            }
            #endregion

            return localModifiedExclusions.Any();
        }

        /// <summary>
        /// An exclusion is identified by its recurring id, type, excluded month and range. The
        /// previous values plus the translated recurring id locate the target row.
        /// </summary>
        async Task TransferExclusionItem(int newSyncId, RecurringExclusionItem item, TargetDatabase targetDB)
        {
            TargetDatabase destinationDB = targetDB;

            DatabaseService destinationDatabase = GetDestinationDatabase(destinationDB);

            //prev variables
            bool isInitialized = item.PrevExcludedMonth > 0;

            // A PrevExcludedMonth of zero or less is treated as previous fields not set, so the
            // current values become the match key.
            Month prevExcludedMonth = isInitialized ? item.PrevExcludedMonth : item.ExcludedMonth;
            DateTime prevRangeStart = isInitialized ? item.PrevExcludedRangeStart : item.ExcludedRangeStart;
            DateTime prevRangeEnd = isInitialized ? item.PrevExcludedRangeEnd : item.ExcludedRangeEnd;
            ExclusionType prevExclusionType = isInitialized ? item.PrevExclusionType : item.ExclusionType;

            int idRecurring = item.RecurringId;
            // Recurring relations were written during SyncRecurrings, which runs before this in
            // SyncDataDatabases.
            int? searchRecurringId = await GetRelatedID(ItemType.Recurring, idRecurring, targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal);

            if (searchRecurringId != null)
            {
                idRecurring = (int)searchRecurringId;
            }

            // Matches a live row not yet written in this run, or a deleted row with the same
            // DeletedId.
            var existingExclusion = await destinationDatabase.DB.Table<RecurringExclusionItem>()
                .FirstOrDefaultAsync(e => e.RecurringId == idRecurring && e.ExclusionType == prevExclusionType && e.ExcludedMonth == prevExcludedMonth &&
                                     e.ExcludedRangeStart == prevRangeStart && e.ExcludedRangeEnd == prevRangeEnd && ((e.IsDeleted == false && e.SyncID != newSyncId) ||
                                     (e.IsDeleted == item.IsDeleted && e.DeletedId == item.DeletedId)));

            if (existingExclusion != null) //UPDATE and DELETE
            {
                if (targetDB == TargetDatabase.CloudSync)
                {
                    // RecurringID here is already a cloud id, which SyncExclusions translates back
                    // to a local id.
                    if (item.PrevExclusionType != item.ExclusionType || item.PrevExcludedMonth != item.ExcludedMonth || item.PrevExcludedRangeStart != item.ExcludedRangeStart || item.PrevExcludedRangeEnd != item.ExcludedRangeEnd)
                        await _SyncCloudDBService.AddExclusionsKeyChange(
                            new RecurringExclusionItemKeyChange
                            {
                                SyncID = newSyncId,
                                RecurringID = idRecurring,
                                PrevExclusionType = item.PrevExclusionType,
                                NewExclusionType = item.ExclusionType,
                                PrevExcludedMonth = item.PrevExcludedMonth,
                                NewExcludedMonth = item.ExcludedMonth,
                                PrevExcludedRangeStart = item.PrevExcludedRangeStart,
                                NewExcludedRangeStart = item.ExcludedRangeStart,
                                PrevExcludedRangeEnd = item.PrevExcludedRangeEnd,
                                NewExcludedRangeEnd = item.ExcludedRangeEnd
                            });
                }

                if (existingExclusion.Id != item.Id) //add relation in localTosync
                {
                    await AddLocalToSyncRelation(targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal,
                                                    ItemType.Exclusion, item.Id, existingExclusion.Id);
                }

                // After Copy, RecurringId becomes the translated id and the previous fields take
                // the item's current values.
                existingExclusion.Copy(item);
                existingExclusion.RecurringId = idRecurring;
                existingExclusion.IsSynced = true;
                existingExclusion.SyncID = newSyncId;
                existingExclusion.PrevExclusionType = item.ExclusionType;
                existingExclusion.PrevExcludedMonth = item.ExcludedMonth;
                existingExclusion.PrevExcludedRangeStart = item.ExcludedRangeStart;
                existingExclusion.PrevExcludedRangeEnd = item.ExcludedRangeEnd;

                if (destinationDB == TargetDatabase.LocalSync)
                {
                    await _SyncLocalDBService.UpdateItemAsync(existingExclusion);
                }
                else
                {
                    await _SyncCloudDBService.UpdateItemAsync(existingExclusion);
                }
            }
            else //ADD
            {
                // New rows get a fresh Id, the translated recurring id, and previous fields equal
                // to the current ones.
                RecurringExclusionItem destExclusion = new RecurringExclusionItem();
                destExclusion.Copy(item);
                destExclusion.Id = await GetNewId(destinationDB, ItemType.Exclusion);
                destExclusion.RecurringId = idRecurring;
                destExclusion.IsSynced = true;
                destExclusion.SyncID = newSyncId;
                destExclusion.PrevExclusionType = item.ExclusionType;
                destExclusion.PrevExcludedMonth = item.ExcludedMonth;
                destExclusion.PrevExcludedRangeStart = item.ExcludedRangeStart;
                destExclusion.PrevExcludedRangeEnd = item.ExcludedRangeEnd;

                int sourceExclusionID = item.Id;

                if (destinationDB == TargetDatabase.LocalSync)
                {
                    await _SyncLocalDBService.AddItemAsync(destExclusion);
                }
                else
                {
                    await _SyncCloudDBService.AddItemAsync(destExclusion);
                }

                // The relation is written only when the fresh Id differs from the source Id.
                if (destExclusion.Id != sourceExclusionID)
                {
                    await AddLocalToSyncRelation(targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal,
                                                    ItemType.Exclusion, sourceExclusionID, destExclusion.Id);
                }
            }
            // Pushed local rows have their previous fields reset so the change is recorded only
            // once.
            if (targetDB == TargetDatabase.CloudSync)
            {
                item.SyncID = newSyncId;
                item.IsSynced = true;
                item.PrevExclusionType = item.ExclusionType;
                item.PrevExcludedMonth = item.ExcludedMonth;
                item.PrevExcludedRangeStart = item.ExcludedRangeStart;
                item.PrevExcludedRangeEnd = item.ExcludedRangeEnd;

                await _SyncLocalDBService.UpdateItemAsync(item);
            }
            await ReportProgress(SyncStatus.SyncingExclusions);
        }
        #endregion
        #region Budgets
        /// <summary>
        /// Applies cloud budget key changes, pulls newer cloud budgets, then pushes unsynced local
        /// ones. It returns whether any were pushed.
        /// </summary>
        async Task<bool> SyncBudgets(int newSyncId, int localLastSyncID, int cloudLastSyncID)
        {
            IEnumerable<BudgetItem> newCloudBudgets = new List<BudgetItem>();

            #region Get key changes
            IEnumerable<BudgetItemKeyChange> budgetsKeyChanges = await _SyncCloudDBService.GetBudgetsKeyChanges(localLastSyncID);

            foreach (var keyChange in budgetsKeyChanges)
            {
                BudgetItem localMatch = null;

                // Budget key changes hold non-null cloud category ids, each translated to a local
                // id when a relation exists.
                int prevCategoryID = keyChange.PrevCategoryID;
                int? relatedPrevCategory = await GetRelatedID(ItemType.Category, keyChange.PrevCategoryID, SyncDirection.SyncToLocal);

                if (relatedPrevCategory != null)
                {
                    prevCategoryID = (int)relatedPrevCategory;
                }

                int newCategoryID = keyChange.NewCategoryID;
                int? relatedNewCategory = await GetRelatedID(ItemType.Category, keyChange.NewCategoryID, SyncDirection.SyncToLocal);

                if (relatedNewCategory != null)
                {
                    newCategoryID = (int)relatedNewCategory;
                }

                //transform ID to Local database IDs
                localMatch = await _SyncLocalDBService.DB.Table<BudgetItem>().FirstOrDefaultAsync(b => b.PrevCategoryId == prevCategoryID && b.IsDeleted == false);

                // A budget is keyed by category alone, so only the category fields change when the
                // local match is found.
                if (localMatch != null)
                {
                    localMatch.CategoryId = newCategoryID;
                    localMatch.PrevCategoryId = newCategoryID;

                    await _SyncLocalDBService.UpdateItemAsync(localMatch);
                }
            }
            #endregion

            #region Get items inserted or modified on cloud database
            // Pulled after key changes, so re-categorized budgets already match by their new
            // category.
            newCloudBudgets = await _SyncCloudDBService.GetNewCloudBudgets(localLastSyncID);

            foreach (var budget in newCloudBudgets)
            {
                await TransferBudgetItem(newSyncId, budget, targetDB: TargetDatabase.LocalSync);
                _cancelToken.Token.ThrowIfCancellationRequested();
            }
            #endregion

            IEnumerable<BudgetItem> localModifiedBudgets = new List<BudgetItem>();

            #region Get items modified on the local DB
            // Read after the pull, so pulled rows are already marked synced.
            localModifiedBudgets = await _SyncLocalDBService.GetUnsyncedBudgets();

            foreach (var budget in localModifiedBudgets)
            {
                await TransferBudgetItem(newSyncId, budget, targetDB: TargetDatabase.CloudSync);
                _cancelToken.Token.ThrowIfCancellationRequested();
            }
            #endregion

            return localModifiedBudgets.Any();
        }

        /// <summary>
        /// A budget is identified by its category. The previous category, translated into the
        /// target copy, finds the row to update or shows that one must be added.
        /// </summary>
        async Task TransferBudgetItem(int newSyncId, BudgetItem item, TargetDatabase targetDB)
        {
            TargetDatabase destinationDB = targetDB;

            DatabaseService destinationDatabase = GetDestinationDatabase(destinationDB);

            // A PrevCategoryId of -1 means no previous value, so the current category is the key.
            int prevCategoryId = item.PrevCategoryId != -1 ? item.PrevCategoryId : item.CategoryId;

            int? searchPrevCategoryId = await GetRelatedID(ItemType.Category, prevCategoryId, targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal);

            if (searchPrevCategoryId != null)
            {
                prevCategoryId = (int)searchPrevCategoryId;
            }

            int newCategoryId = item.CategoryId;

            int? searchNewCategoryId = await GetRelatedID(ItemType.Category, newCategoryId, targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal);

            if (searchNewCategoryId != null)
            {
                newCategoryId = (int)searchNewCategoryId;
            }

            // Matches a live budget on that category not yet written in this run, or a deleted one
            // with the same DeletedId.
            var existingbudget = await destinationDatabase.DB.Table<BudgetItem>()
                .FirstOrDefaultAsync(b => b.CategoryId == prevCategoryId && ((b.IsDeleted == false && b.SyncID != newSyncId) || (b.IsDeleted == item.IsDeleted && b.DeletedId == item.DeletedId)));

            if (existingbudget != null) //UPDATE and DELETE
            {
                if (targetDB == TargetDatabase.CloudSync)
                {
                    // Recorded with translated ids, so SyncBudgets on another run can map them
                    // back to local ids.
                    if (item.CategoryId != item.PrevCategoryId)
                        await _SyncCloudDBService.AddBudgetKeyChange(
                            new BudgetItemKeyChange
                            {
                                SyncID = newSyncId,
                                PrevCategoryID = prevCategoryId,
                                NewCategoryID = newCategoryId
                            });
                }

                if (existingbudget.Id != item.Id) //add relation in localTosync
                {
                    await AddLocalToSyncRelation(targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal,
                                                    ItemType.Budget, item.Id, existingbudget.Id);
                }

                // After Copy, the category is the translated id and PrevCategoryId matches it.
                existingbudget.Copy(item);
                existingbudget.CategoryId = newCategoryId;
                existingbudget.IsSynced = true;
                existingbudget.SyncID = newSyncId;
                existingbudget.PrevCategoryId = existingbudget.CategoryId;

                if (destinationDB == TargetDatabase.LocalSync)
                {
                    await _SyncLocalDBService.UpdateItemAsync(existingbudget);
                }
                else
                {
                    await _SyncCloudDBService.UpdateItemAsync(existingbudget);
                }
            }
            else //ADD
            {
                // New budgets get a fresh Id and the translated category, with PrevCategoryId
                // equal to it.
                BudgetItem destBudget = new BudgetItem();
                destBudget.Copy(item);
                destBudget.Id = await GetNewId(destinationDB, ItemType.Budget);
                destBudget.CategoryId = newCategoryId;
                destBudget.IsSynced = true;
                destBudget.SyncID = newSyncId;
                destBudget.PrevCategoryId = destBudget.CategoryId;

                if (destinationDB == TargetDatabase.LocalSync)
                {
                    await _SyncLocalDBService.AddItemAsync(destBudget);
                }
                else
                {
                    await _SyncCloudDBService.AddItemAsync(destBudget);
                }
            }
            // Pushed local rows get PrevCategoryId reset so the change is not recorded again.
            if (targetDB == TargetDatabase.CloudSync)
            {
                item.IsSynced = true;
                item.SyncID = newSyncId;
                item.PrevCategoryId = item.CategoryId;

                await _SyncLocalDBService.UpdateItemAsync(item);
            }
            await ReportProgress(SyncStatus.SyncingBudgets);
        }
        #endregion
        #region Transactions
        /// <summary>
        /// Applies cloud transaction key changes, pulls newer cloud transactions, then pushes
        /// unsynced local ones. It returns whether any were pushed.
        /// </summary>
        async Task<bool> SyncTransactions(int newSyncId, int localLastSyncID, int cloudLastSyncID)
        {
            IEnumerable<TransactionItem> newcloudTransactions = new List<TransactionItem>();

            #region Get key changes
            IEnumerable<TransactionItemKeyChange> transactionsKeyChanges = await _SyncCloudDBService.GetTransactionsKeyChanges(localLastSyncID);

            foreach (var keyChange in transactionsKeyChanges)
            {
                // Category and destination account ids in the key change are cloud ids, translated
                // to local ids where relations exist; null stays null.
                int? prevCategoryID = keyChange.PrevIDCategory;
                if (prevCategoryID != null)
                {
                    int? relatedcategory = await GetRelatedID(ItemType.Category, (int)prevCategoryID, SyncDirection.SyncToLocal);
                    if (relatedcategory != null)
                    {
                        prevCategoryID = relatedcategory;
                    }
                }

                int? newCategoryID = keyChange.NewIDCategory;
                if (newCategoryID != null)
                {
                    int? relatedcategory = await GetRelatedID(ItemType.Category, (int)newCategoryID, SyncDirection.SyncToLocal);
                    if (relatedcategory != null)
                    {
                        newCategoryID = relatedcategory;
                    }
                }

                int? prevDestinationAccountID = keyChange.PrevDestinationAccountId;
                if (prevDestinationAccountID != null)
                {
                    int? relatedAccount = await GetRelatedID(ItemType.Account, (int)prevDestinationAccountID, SyncDirection.SyncToLocal);
                    if (relatedAccount != null)
                    {
                        prevDestinationAccountID = relatedAccount;
                    }
                }

                int? newDestinationAccountID = keyChange.NewDestinationAccountId;
                if (newDestinationAccountID != null)
                {
                    int? relatedAccount = await GetRelatedID(ItemType.Account, (int)newDestinationAccountID, SyncDirection.SyncToLocal);
                    if (relatedAccount != null)
                    {
                        newDestinationAccountID = relatedAccount;
                    }
                }

                TransactionItem localMatch = null;

                // The match is only attempted when the local copy has transactions at all.
                if (await _SyncLocalDBService.DB.Table<TransactionItem>().CountAsync() > 0)
                {
                    // Amounts match within 0.01. A previous amount of 12.50 matches a stored
                    // 12.505 but not 12.52.
                    localMatch = await _SyncLocalDBService.DB.Table<TransactionItem>().FirstOrDefaultAsync(t => t.PrevCategoryId == prevCategoryID && t.PrevDestinationAccountId == prevDestinationAccountID
                                                                                                    && Math.Abs(t.PrevAmount - keyChange.PrevAmount) < 0.01 && t.PrevDate == keyChange.PrevDate && t.IsDeleted == false);

                    if (localMatch != null)
                    {
                        // Current and previous fields take the new values, so the pull below finds
                        // the row.
                        localMatch.CategoryId = newCategoryID;
                        localMatch.Amount = keyChange.NewAmount;
                        localMatch.Date = keyChange.NewDate;
                        localMatch.DestinationAccountId = newDestinationAccountID;
                        localMatch.PrevAmount = keyChange.NewAmount;
                        localMatch.PrevDate = keyChange.NewDate;
                        localMatch.PrevDestinationAccountId = newDestinationAccountID;
                        localMatch.PrevCategoryId = newCategoryID;

                        await _SyncLocalDBService.UpdateItemAsync(localMatch);
                    }
                }
            }
            #endregion

            #region Get items inserted or modified on cloud database
            // Pulled after key changes, so changed transactions already carry their new key
            // locally.
            newcloudTransactions = await _SyncCloudDBService.GetNewCloudTransactions(localLastSyncID);

            foreach (var transaction in newcloudTransactions)
            {
                await TransferTransactionItem(newSyncId, transaction, targetDB: TargetDatabase.LocalSync);
                _cancelToken.Token.ThrowIfCancellationRequested();
            }
            #endregion

            IEnumerable<TransactionItem> localModifiedTransactions = new List<TransactionItem>();

            #region Get items modified on the local DB
            // Read after the pull, so pulled rows are already marked synced.
            localModifiedTransactions = await _SyncLocalDBService.GetUnsyncedTransactions();

            foreach (var transaction in localModifiedTransactions)
            {
                await TransferTransactionItem(newSyncId, transaction, targetDB: TargetDatabase.CloudSync);
                _cancelToken.Token.ThrowIfCancellationRequested();
            }
            #endregion

            return localModifiedTransactions.Any();
        }

        /// <summary>
        /// A transaction is identified by category, destination account, amount and date. Previous
        /// values translated into the target copy find the row.
        /// </summary>
        async Task TransferTransactionItem(int newSyncId, TransactionItem item, TargetDatabase targetDB)
        {
            TargetDatabase destinationDB = targetDB;

            DatabaseService destinationDatabase = GetDestinationDatabase(destinationDB);

            // A PrevDate of DateTime.MinValue means previous fields were never set, so current
            // values become the match key.
            bool isInitialized = item.PrevDate != DateTime.MinValue;

            double prevAmount = isInitialized ? item.PrevAmount : item.Amount;
            DateTime prevDate = isInitialized ? item.PrevDate : item.Date;
            int? prevCategoryId = isInitialized ? item.PrevCategoryId : item.CategoryId;
            int? newCategoryId = item.CategoryId;

            if (prevCategoryId != null)
            {
                int? relatedcategoryPrevious = await GetRelatedID(ItemType.Category, (int)prevCategoryId, targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal);
                if (relatedcategoryPrevious != null)
                {
                    prevCategoryId = relatedcategoryPrevious;
                }
            }
            if (newCategoryId != null)
            {
                int? relatedcategory = await GetRelatedID(ItemType.Category, (int)newCategoryId, targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal);
                if (relatedcategory != null)
                {
                    newCategoryId = relatedcategory;
                }
            }

            // The destination account follows the same previous-or-current rule before being
            // translated through account relations.
            int? prevDestinationAccountId = isInitialized ? item.PrevDestinationAccountId : item.DestinationAccountId;
            int? newDestinationAccountId = item.DestinationAccountId;

            if (prevDestinationAccountId != null)
            {
                int? relatedAccountPrevious = await GetRelatedID(ItemType.Account, (int)prevDestinationAccountId, targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal);
                if (relatedAccountPrevious != null)
                {
                    prevDestinationAccountId = relatedAccountPrevious;
                }
            }
            if (newDestinationAccountId != null)
            {
                int? relatedAccount = await GetRelatedID(ItemType.Account, (int)newDestinationAccountId, targetDB == TargetDatabase.CloudSync ? SyncDirection.LocalToSync : SyncDirection.SyncToLocal);
                if (relatedAccount != null)
                {
                    newDestinationAccountId = relatedAccount;
                }
            }

            // The match window is 0.001 either side: 12.50 matches stored amounts from 12.499 to
            // 12.501.
            double prevAmountLow = prevAmount - 0.001;
            double prevAmountHigh = prevAmount + 0.001;

            //Transaction match
            var existingTransaction = await destinationDatabase.DB.Table<TransactionItem>()
                .FirstOrDefaultAsync(t => t.CategoryId == prevCategoryId && t.DestinationAccountId == prevDestinationAccountId &&
                                     (t.Amount >= prevAmountLow && t.Amount <= prevAmountHigh) && t.Date == prevDate
                                     && ((t.IsDeleted == false && t.SyncID != newSyncId) || (t.IsDeleted == item.IsDeleted && t.DeletedId == item.DeletedId)));

            // Matched with the same live-or-same-deletion filter used by every other type.
            if (existingTransaction != null) //UPDATE and DELETE
            {
                if (targetDB == TargetDatabase.CloudSync)
                {
                    // An amount change counts only above 0.01, the same tolerance SyncTransactions
                    // uses to match previous amounts.
                    if (item.DestinationAccountId != item.PrevDestinationAccountId ||
                        item.CategoryId != item.PrevCategoryId || Math.Abs(item.Amount - item.PrevAmount) > 0.01 || item.Date != item.PrevDate)
                        await _SyncCloudDBService.AddTransactionKeyChange(
                            new TransactionItemKeyChange
                            {
                                SyncID = newSyncId,
                                PrevIDCategory = prevCategoryId,
                                NewIDCategory = newCategoryId,
                                PrevDestinationAccountId = prevDestinationAccountId,
                                NewDestinationAccountId = newDestinationAccountId,
                                PrevAmount = item.PrevAmount,
                                NewAmount = item.Amount,
                                PrevDate = item.PrevDate,
                                NewDate = item.Date
                            });
                }

                // After Copy, category and destination account become translated ids and all
                // previous fields are reset to the current values.
                existingTransaction.Copy(item);
                existingTransaction.DestinationAccountId = newDestinationAccountId;
                existingTransaction.CategoryId = newCategoryId;
                existingTransaction.IsSynced = true;
                existingTransaction.SyncID = newSyncId;
                existingTransaction.PrevCategoryId = existingTransaction.CategoryId;
                existingTransaction.PrevDestinationAccountId = existingTransaction.DestinationAccountId;
                existingTransaction.PrevAmount = existingTransaction.Amount;
                existingTransaction.PrevDate = existingTransaction.Date;

                if (destinationDB == TargetDatabase.LocalSync)
                {
                    await _SyncLocalDBService.UpdateItemAsync(existingTransaction);
                }
                else
                {
                    await _SyncCloudDBService.UpdateItemAsync(existingTransaction);
                }
            }
            else //ADD
            {
                // New transactions get a fresh Id and translated ids, with previous fields equal
                // to the current ones.
                TransactionItem destTransaction = new TransactionItem();
                destTransaction.Copy(item);
                destTransaction.Id = await GetNewId(destinationDB, ItemType.Transaction);
                destTransaction.DestinationAccountId = newDestinationAccountId;
                destTransaction.CategoryId = newCategoryId;
                destTransaction.IsSynced = true;
                destTransaction.SyncID = newSyncId;
                destTransaction.PrevDestinationAccountId = destTransaction.DestinationAccountId;
                destTransaction.PrevCategoryId = destTransaction.CategoryId;
                destTransaction.PrevAmount = destTransaction.Amount;
                destTransaction.PrevDate = destTransaction.Date;

                if (destinationDB == TargetDatabase.LocalSync)
                {
                    await _SyncLocalDBService.AddItemAsync(destTransaction);
                }
                else
                {
                    await _SyncCloudDBService.AddItemAsync(destTransaction);
                }
            }
            // Pushed local rows are marked synced with previous fields reset, so the change is
            // reported once.
            if (targetDB == TargetDatabase.CloudSync)
            {
                item.SyncID = newSyncId;
                item.IsSynced = true;
                item.PrevDestinationAccountId = item.DestinationAccountId;
                item.PrevCategoryId = item.CategoryId;
                item.PrevAmount = item.Amount;
                item.PrevDate = item.Date;

                await _SyncLocalDBService.UpdateItemAsync(item);
            }
            // Counts one progress step for this transaction.
            await ReportProgress(SyncStatus.SyncingTransactions);
        }
        #endregion
        #endregion
        #endregion

        /// <summary>
          /// Gets the number of items to sync considering main tables only
          /// </summary>
          /// <param name="lastSyncId">Last sync id for the cloud database</param>
          /// <returns></returns>
        async Task<int> GetTotalItemsCount(int lastSyncId)
        {
            // The total is the local copy's unsynced items plus the cloud items newer than the
            // given id. SyncDataDatabases passes the local last sync id.
            int count = 0;
            count += await _SyncLocalDBService.CountUnsyncedItems();
            count += await _SyncCloudDBService.CountToBeSyncedItems(lastSyncId);

            return count;
        }

        /// <summary>
        /// Reports the sync progress to inform the user
        /// </summary>
        /// <returns></returns>
        async Task ReportProgress(SyncStatus syncStatus)
        {
            // Counter updates and the message send run inside Task.Run, off the calling thread.
            await Task.Run(() => {
                _currentItem++;
                int percent = _currentPercent;
                if (_totalItems > 0)
                {
                    // Convert.ToInt32 rounds half to even. With 8 items, item 1 gives 12.5 and
                    // rounds to 12, item 2 gives 25, and item 3 gives 37.5 and rounds to 38.
                    _currentPercent = Convert.ToInt32(((double)_currentItem / (double)_totalItems) * 100);
                }

                // A message goes out only when the percent rose, so steps that keep the same
                // rounded value send nothing.
                if (_currentPercent > percent)
                    SendSyncMessage(
                new SyncStatusMessage
                {
                    Status = syncStatus,
                    Progress = _currentPercent
                }
            );
            });

        }

        /// <summary>
        /// Returns the ID of the item that was stored on the opossing database (identified by itemType, searchedID and direction)
        /// </summary>
        /// <param name="itemType">Type of item</param>
        /// <param name="searchedID">ID of the item being synced</param>
        /// <param name="direction">direction fo the sync (from/to)</param>
        /// <returns></returns>
        async Task<int?> GetRelatedID(ItemType itemType, int searchedID, SyncDirection direction)
        {
            // Same lookup as GetImagesRelatedID but on the data relation table. LocalToSync
            // returns the cloud id for a local id, the other direction returns the local id, and
            // no relation gives null.
            int? relatedId = null;
            if (direction == SyncDirection.LocalToSync)
            {
                // Relations for both directions live in the local sync copy, written by
                // AddLocalToSyncRelation.
                var relation = await _SyncLocalDBService.GetLocalToSyncRelation(itemType, searchedID);
                if (relation != null)
                {
                    relatedId = relation.SyncID;
                }
            }
            else
            {
                // Used for every pull and every key change, translating cloud ids into the local
                // copy's ids.
                var relation = await _SyncLocalDBService.GetSyncToLocalRelation(itemType, searchedID);
                if (relation != null)
                {
                    relatedId = relation.LocalID;
                }
            }
            return relatedId;
        }
        #endregion
    }
}
