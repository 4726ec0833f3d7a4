/*
 * Supplies the Android file locations and file operations behind IStorageService on top of
 * StorageServiceBase. Construction passes the ApplicationData folder to the base class's
 * InitLocalPaths. CSV exports land under the app's external Documents folder. Database backups are
 * built by CreateBackup at _tempBackupPath and then copied into MyDocuments. Restore copies a
 * picked zip into that same temporary path before RestoreBackup reads it. The sync and database
 * members add no Android-specific logic.
 */
using Obleza.Contracts.Enums;
using Obleza.Contracts.Interfaces.Services;
using Obleza.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(Obleza.Droid.Services.StorageService))]
namespace Obleza.Droid.Services
{
    /// <summary>
    /// Android storage service. Export and backup files go into an "OblezaExport" folder. The
    /// IStorageService members below forward to StorageServiceBase through explicit interface
    /// implementations.
    /// </summary>
    public class StorageService : StorageServiceBase, IStorageService
    {
        public StorageService()
        {
            var folder = Environment.SpecialFolder.ApplicationData;
            var path = Environment.GetFolderPath(folder);

            InitLocalPaths(path);
        }

        public async Task<string> SaveExportData(string data, string suggestedFileName)
        {
            // GetExternalFilesDir returns an app-specific folder on external storage. OblezaExport
            // is appended to its Documents subfolder as plain string concatenation.
            var path = global::Android.App.Application.Context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryDocuments) + "/OblezaExport";

            var directory = new Java.IO.File(path);
            directory.Mkdir();
            // The .csv extension is always appended, so a suggested name of report becomes
            // report.csv. An older file with that name is deleted first and then replaced.
            var file = new Java.IO.File(directory, suggestedFileName + ".csv");
            if (file.Exists())
            {
                file.Delete();
            }
            if (!file.Exists())
            {
                file.CreateNewFile();
                file.Mkdir();
                // FileWriter writes the whole string in the platform's default charset. It is
                // flushed and closed before the path is returned.
                var filewriter = new Java.IO.FileWriter(file);
                filewriter.Write(data);
                filewriter.Flush();
                filewriter.Close();
            }
            return file.Path;
        }

        public async Task<string> CreateDatabaseBackupAsync(string suggestedFileName)
        {
            // Backups go to MyDocuments rather than the external folder used for exports. The
            // suggested name is used as given, with no extension added.
            var path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/OblezaExport";

            var directory = new Java.IO.File(path);
            directory.Mkdir();
            var file = new Java.IO.File(directory, suggestedFileName);
            // create zip file
            await CreateBackup(_tempBackupPath);

            // This copy runs only after CreateBackup has written the zip to _tempBackupPath.
            // Overwrite is true, so an older backup with the same name is replaced.
            System.IO.File.Copy(_tempBackupPath, file.Path, true);

            return file.Path;
        }

        public async Task<string> RestoreDatabaseBackupAsync()
        {
            var restoredFilePath = string.Empty;

            try
            {
                // The picker is limited to zip archives, given by MIME type on Android and iOS and
                // by extension on the other platforms.
                var fileType = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
                    {
                        { DevicePlatform.iOS, new[] { "application/zip" } },
                {
                    DevicePlatform.Android,
                    new[] { "application/zip" }
                },
                        { DevicePlatform.UWP, new[] { ".zip" } },
                        { DevicePlatform.Tizen, new[] { ".zip" } },
                        { DevicePlatform.macOS, new[] { "zip" } },
        });

                var fileData = await FilePicker.PickAsync(new PickOptions
                {
                    PickerTitle = "Please select a backup file",
                    FileTypes = fileType,
                });

                // Cancelling the picker returns null, which callers can tell apart from the empty
                // string returned on failure.
                if (fileData is null)
                {
                    return null;
                }

                // The picked file is copied over _tempBackupPath, so RestoreBackup reads from that
                // fixed location rather than from the picker's path.
                System.IO.File.Copy(fileData.FullPath, _tempBackupPath, true);

                var success = await RestoreBackup(_tempBackupPath);

                // Only a successful restore returns the picked path. A false result or any
                // exception leaves the empty string.
                if (success)
                {
                    restoredFilePath = fileData.FullPath;
                }
            }
            catch (Exception)
            {
                restoredFilePath = string.Empty;
            }

            return restoredFilePath;
        }

        string IStorageService.LocalSyncFolderPath => base.LocalSyncFolderPath;

        string IStorageService.GetDatabasePath(TargetDatabase targetDatabase)
        {
            return base.GetDatabasePath(targetDatabase);
        }

        string IStorageService.GetImageDatabasePath(TargetDatabase targetDatabase)
        {
            return base.GetImageDatabasePath(targetDatabase);
        }

        Stream IStorageService.CreateUploadStatusFile(string filename)
        {
            return base.CreateUploadStatusFile(filename);
        }

        Task<Stream> IStorageService.CreateLastSyncIDFile(string filename, string content)
        {
            return base.CreateLastSyncIDFile(filename, content);
        }

        void IStorageService.StoreDatabaseFile(MemoryStream file, TargetDatabase target)
        {
            base.StoreDatabaseFile(file, target);
        }

        void IStorageService.StoreImageDatabaseFile(MemoryStream file, TargetDatabase target)
        {
            base.StoreImageDatabaseFile(file, target);
        }

        Stream IStorageService.GetStreamFromCloudSyncDatabase()
        {
            return base.GetStreamFromCloudSyncDatabase();
        }

        Stream IStorageService.GetStreamFromSyncDataZip()
        {
            return base.GetStreamFromSyncDataZip();
        }

        Stream IStorageService.GetStreamFromSyncImageZip()
        {
            return base.GetStreamFromSyncImageZip();
        }

        void IStorageService.PerformBeforeSyncBackup()
        {
            base.PerformBeforeSyncBackup();
        }

        Task<bool> IStorageService.PrepareLocalSyncFolder()
        {
            return base.PrepareLocalSyncFolder();

        }

        void IStorageService.CopyLocalDatabaseToSyncPath()
        {
            base.CopyLocalDatabaseToSyncPath();
        }

        void IStorageService.CopyLocalImageDatabaseToSyncPath()
        {
            base.CopyLocalImageDatabaseToSyncPath();
        }

        Task<bool> IStorageService.CopySyncDatabaseToLocalPath()
        {
            return base.CopySyncDatabaseToLocalPath();
        }

        void IStorageService.CopySyncImageDatabaseToLocalPath()
        {
            base.CopySyncImageDatabaseToLocalPath();
        }

        void IStorageService.CreateLocalBackup()
        {
            base.CreateLocalBackup();
        }

    }
}
