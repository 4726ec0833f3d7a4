/*
 * Manages the main and image database files on disk. It copies them between a root folder, a
 * SyncData folder and a BackupData folder, opens streams on the sync files, clears the sync
 * folder, and zips or unzips both files for backups. Every path lives in a protected field that
 * InitLocalPaths fills from one root folder, so that method must run before any other member. Many
 * methods catch exceptions and report failure only as false, null or nothing. CreateBackup and
 * RestoreBackup close both GlobalData database services before reading or replacing the files.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Obleza.Contracts;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Serilog;

namespace Obleza.Services
{
    public abstract class StorageServiceBase
    {
        /// <summary>
        /// All path fields stay null until InitLocalPaths assigns them. Local, temp and backup
        /// paths sit under the root folder; the Sync, CloudSync and Zip paths sit inside SyncData.
        /// </summary>
        protected string _localFolderPath;
        protected string _localDatabasePath;
        protected string _localSyncDatabasePath;
        protected string _cloudSyncDatabasePath;
        protected string _zipSyncDatabasePath;
        protected string _localSyncFolderPath;
        protected string _backupFolderPath;
        protected string _localTempDatabasePath;

        protected string _cloudSyncImageDatabasePath;
        protected string _localImageDatabasePath;
        protected string _localSyncImageDatabasePath;
        protected string _zipSyncImageDatabasePath;
        protected string _tempBackupPath;
        /// <summary>
        /// Re-entry guard for PerformAutoBackup. It is cleared after each attempt, whether or not
        /// the copy succeeded.
        /// </summary>
        protected bool _autoBackupInProgress = false;

        protected string _tempBackupFileName;
        protected string _tempBackupOldFileName;

        #region Public Methods

        /// <summary>
        /// Overwrites the SyncData copy of the main database. Any failure, such as a missing source
        /// file, is swallowed, so the caller cannot tell whether the copy happened.
        /// </summary>
        public void CopyLocalDatabaseToSyncPath()
        {
            try
            {
                File.Copy(this._localDatabasePath, this._localSyncDatabasePath, true);
            }
            catch (Exception) { }
        }

        public void CopyLocalImageDatabaseToSyncPath()
        {
            try
            {
                File.Copy(this._localImageDatabasePath, this._localSyncImageDatabasePath, true);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Reverse of CopyLocalDatabaseToSyncPath, run on a thread-pool task. Unlike the other copy
        /// methods, it returns false when the copy throws.
        /// </summary>
        public async Task<bool> CopySyncDatabaseToLocalPath()
        {
            var success = true;
            try
            {
                await Task.Run(() => File.Copy(this._localSyncDatabasePath, this._localDatabasePath, true));
            }
            catch(Exception)
            {
                success = false;
            }
            return success;
        }

        public void CopySyncImageDatabaseToLocalPath()
        {
            try
            {
                File.Copy(this._localSyncImageDatabasePath, this._localImageDatabasePath, true);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Writes content as UTF-8 to the named file in SyncData, replacing any existing file, then
        /// reopens the file and returns the open stream, which the caller must dispose.
        /// Encoding.UTF8 makes the writer emit a byte-order mark first. Exceptions are not caught
        /// here and surface when the task is awaited.
        /// </summary>
        public async Task<Stream> CreateLastSyncIDFile(string filename, string content)
        {
            FileStream stream = null;
            await Task.Run(() =>
            {
                using (var writeStream = new StreamWriter(_localSyncFolderPath + filename, false, System.Text.Encoding.UTF8))
                {

                    writeStream.Write(content);
                    writeStream.Close();
                }

                stream = new FileStream(_localSyncFolderPath + filename, FileMode.Open);
            });

            return stream;
        }

        /// <summary>
        /// Creates or truncates the file and returns it open and empty. On failure the message is
        /// logged and null is returned, so callers must check for null.
        /// </summary>
        public Stream CreateUploadStatusFile(string filename)
        {
            FileStream stream = null;
            try
            {
                stream = new FileStream(_localSyncFolderPath + filename, FileMode.Create);
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }

            return stream;
        }

        /// <summary>
        /// Each of these three methods opens an existing SyncData file for the caller to read and
        /// dispose; a missing file throws rather than returning null.
        /// </summary>
        public Stream GetStreamFromCloudSyncDatabase()
        {
            return new FileStream(_cloudSyncDatabasePath, FileMode.Open);
        }

        public Stream GetStreamFromSyncDataZip()
        {
            return new FileStream(_zipSyncDatabasePath, FileMode.Open);
        }

        public Stream GetStreamFromSyncImageZip()
        {
            return new FileStream(_zipSyncImageDatabasePath, FileMode.Open);
        }

        public void PerformAutoBackup()
        {
            if (!_autoBackupInProgress)
            {
                _autoBackupInProgress = true;
                try
                {
                    // _backupFolderPath ends with a separator, so plain concatenation places the
                    // file inside BackupData, overwriting any earlier backup.
                    File.Copy(_localDatabasePath, _backupFolderPath + Constants.LocalDBName, true);
                }
                catch (Exception) { }
                _autoBackupInProgress = false;
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or learn whether the zip was written.
        /// CreateBackup's result and all exceptions are discarded.
        /// </summary>
        public async void PerformBeforeSyncBackup()
        {
            try
            {
                if (!Directory.Exists(_backupFolderPath))
                    Directory.CreateDirectory(_backupFolderPath);

                //copy local db to backup path with sync backup name 
                var filePath = Path.Combine(_backupFolderPath + Constants.SyncBackupDBName);
                await CreateBackup(filePath);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Deletes the six SyncData files, each in its own try so that one failure does not stop
        /// the rest; the result is false if any delete threw. File.Delete does not throw for a
        /// missing file, so an already-empty folder gives true. Example: if the zip is locked, the
        /// other five files are still removed and false is returned.
        /// </summary>
        public async Task<bool> PrepareLocalSyncFolder()
        {
            var deleted = true;
            await Task.Run(() => {
                try
                {
                    File.Delete(_localSyncDatabasePath);
                }
                catch
                {
                    deleted = false;
                }
                try
                {
                    File.Delete(_cloudSyncDatabasePath);
                }
                catch
                {
                    deleted = false;
                }
                try
                {
                    File.Delete(_localSyncImageDatabasePath);
                }
                catch
                {
                    deleted = false;
                }
                try
                {
                    File.Delete(_cloudSyncImageDatabasePath);
                }
                catch
                {
                    deleted = false;
                }
                try
                {
                    File.Delete(_zipSyncDatabasePath);
                }
                catch
                {
                    deleted = false;
                }
                try
                {
                    File.Delete(_zipSyncImageDatabasePath);
                }
                catch
                {
                    deleted = false;
                }

            });

            return deleted;
        }

        /// <summary>
        /// Copies the main database to a date-stamped file in the root folder, so a second call on
        /// the same day overwrites that day's file. Errors propagate to the caller.
        /// </summary>
        public void CreateLocalBackup()
        {
            var backupFile = $"obleza_backup_{DateTime.Today.ToString("yyyyMMdd")}.db";

            var backupFilePath = Path.Combine(_localFolderPath, backupFile);

            File.Copy(GetDatabasePath(TargetDatabase.Local), backupFilePath, true);
        }

        /// <summary>
        /// Writes the whole MemoryStream buffer into the target file, regardless of the stream's
        /// Position, truncating what was there. The passed stream is closed as well, so the caller
        /// cannot reuse it. A target without a mapped path yields an empty string, which makes the
        /// FileStream constructor throw.
        /// </summary>
        public void StoreDatabaseFile(MemoryStream file, TargetDatabase target)
        {
            var stream = new FileStream(GetDatabasePath(target), FileMode.Create);

            file.WriteTo(stream);
            file.Close();
            stream.Close();
        }

        public void StoreImageDatabaseFile(MemoryStream file, TargetDatabase target)
        {
            var stream = new FileStream(GetImageDatabasePath(target), FileMode.Create);

            file.WriteTo(stream);
            file.Close();
            stream.Close();
        }

        /// <summary>
        /// Maps a target to its path field; any value without a case returns an empty string.
        /// </summary>
        public string GetDatabasePath(TargetDatabase targetDatabase)
        {
            var path = string.Empty;
            switch (targetDatabase)
            {
                case TargetDatabase.CloudSync:
                    path = _cloudSyncDatabasePath;
                    break;
                case TargetDatabase.Local:
                    path = _localDatabasePath;
                    break;
                case TargetDatabase.LocalSync:
                    path = _localSyncDatabasePath;
                    break;
                case TargetDatabase.TempLocal:
                    path = _localTempDatabasePath;
                    break;
                case TargetDatabase.ZipSync:
                    path = _zipSyncDatabasePath;
                    break;
            }

            return path;
        }

        /// <summary>
        /// Same mapping for the image database, but with no TempLocal case, so TempLocal returns an
        /// empty string here.
        /// </summary>
        public string GetImageDatabasePath(TargetDatabase targetDatabase)
        {
            var path = string.Empty;
            switch (targetDatabase)
            {
                case TargetDatabase.CloudSync:
                    path = _cloudSyncImageDatabasePath;
                    break;
                case TargetDatabase.Local:
                    path = _localImageDatabasePath;
                    break;
                case TargetDatabase.LocalSync:
                    path = _localSyncImageDatabasePath;
                    break;
                case TargetDatabase.ZipSync:
                    path = _zipSyncImageDatabasePath;
                    break;
            }

            return path;
        }

        #endregion

        /// <summary>
        /// Sets every path from the given root and creates the SyncData and BackupData folders.
        /// Calling it again with another root repoints all paths.
        /// </summary>
        protected void InitLocalPaths(string localPath)
        {
            _localFolderPath = localPath;
            // Ends in a slash, which the string concatenations in CreateLastSyncIDFile and
            // CreateUploadStatusFile rely on.
            _localSyncFolderPath = localPath + "/SyncData/";

            if(!Directory.Exists(_localDatabasePath))
                Directory.CreateDirectory(_localSyncFolderPath);

            // Ends with the platform separator so PerformAutoBackup can append a file name
            // directly.
            _backupFolderPath = Path.Combine(localPath, "BackupData") + Path.DirectorySeparatorChar;
            if (!Directory.Exists(_backupFolderPath))
                Directory.CreateDirectory(_backupFolderPath);

            // Database Paths
            _localDatabasePath = Path.Combine(localPath, Constants.LocalDBName);
            _cloudSyncDatabasePath = Path.Combine(_localSyncFolderPath, Constants.OneDriveDBName);
            _zipSyncDatabasePath = Path.Combine(_localSyncFolderPath, Constants.SyncZipName);
            // The Local name constants are reused inside SyncData, so the root copy and the sync
            // copy differ only by folder.
            _localSyncDatabasePath = Path.Combine(_localSyncFolderPath, Constants.LocalDBName);

            _localImageDatabasePath = Path.Combine(localPath, Constants.LocalImageDBName);
            _cloudSyncImageDatabasePath = Path.Combine(_localSyncFolderPath, Constants.OneDriveImageDBName);
            _localSyncImageDatabasePath = Path.Combine(_localSyncFolderPath, Constants.LocalImageDBName);
            _zipSyncImageDatabasePath = Path.Combine(_localSyncFolderPath, Constants.SyncImagesZipName);

            _localTempDatabasePath = Path.Combine(localPath, Constants.TempDBName);

            _tempBackupFileName = "tempBackup.zip";
            _tempBackupOldFileName = "tempOldDb.db";
            _tempBackupPath = Path.Combine(localPath, _tempBackupFileName);
        }

        #region Private Methods

        public string LocalSyncFolderPath 
        { 
            get 
            { return _localSyncFolderPath; } 
        }

        /// <summary>
        /// Closes both database services, then zips the main and image database files into
        /// filePath, naming each entry by its file name. Returns true only if the zip exists
        /// afterwards; any exception is written to the console and gives false. This method does
        /// not reopen the services.
        /// </summary>
        protected async Task<bool> CreateBackup(string filePath)
        {
            var result = false;
            try
            {
                await GlobalData.DatabaseService.Close();
                await GlobalData.ImageDatabaseService.Close();

                await Task.Run(() =>
                {
                    // ZipArchiveMode.Create opens the file with FileMode.CreateNew, which throws
                    // if the file already exists, so any earlier zip is removed first.
                    if (File.Exists(filePath))
                        File.Delete(filePath);

                    using (ZipArchive archive = ZipFile.Open(filePath, ZipArchiveMode.Create))
                    {
                        var path = GetDatabasePath(TargetDatabase.Local);
                        archive.CreateEntryFromFile(path, Path.GetFileName(path), CompressionLevel.Optimal);
                        var imagePath = GetImageDatabasePath(TargetDatabase.Local);
                        archive.CreateEntryFromFile(imagePath, Path.GetFileName(imagePath), CompressionLevel.Optimal);
                    }

                    result = File.Exists(filePath);
                });
            }
            catch(Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Unzips zipPath into BackupData and copies the two database files over the live ones only
        /// if both were extracted. Exceptions from the Close calls propagate; failures during
        /// extraction or copying give false.
        /// </summary>
        protected async Task<bool> RestoreBackup(string zipPath)
        {
            var result = false;
            // The live database files are replaced below, so their connections are closed first.
            await GlobalData.DatabaseService.Close();
            await GlobalData.ImageDatabaseService.Close();

            await Task.Run(() =>
            {
                try
                {
                    string backupDatabasePath = Path.Combine(_backupFolderPath, Constants.LocalDBName);
                    string backupImageDatabasePath = Path.Combine(_backupFolderPath, Constants.LocalImageDBName);

                    // ExtractToDirectory throws when an entry's destination file already exists,
                    // so copies extracted by an earlier restore are deleted first.
                    if (File.Exists(backupDatabasePath))
                        File.Delete(backupDatabasePath);

                    if (File.Exists(backupImageDatabasePath))
                        File.Delete(backupImageDatabasePath);

                    ZipFile.ExtractToDirectory(zipPath, _backupFolderPath);

                    // Example: a zip holding only the main database extracts that file, fails this
                    // check and returns false, leaving both live files unchanged.
                    if (File.Exists(backupDatabasePath) && File.Exists(backupImageDatabasePath))
                    {
                        File.Copy(backupDatabasePath, _localDatabasePath, true);
                        File.Copy(backupImageDatabasePath, _localImageDatabasePath, true);

                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                    result = false;
                }
            });

            return result;
        }

        #endregion
    }
}
