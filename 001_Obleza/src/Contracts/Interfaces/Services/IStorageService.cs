/*
 * Declares file and database storage operations: resolving database and image database paths per
 * TargetDatabase, staging copies between local storage and a local sync folder, reading sync
 * archives as streams, writing upload status and sync ID files, and creating, exporting or
 * restoring backups.
 */
using System.IO;
using Obleza.Contracts.Enums;
using System.Threading.Tasks;

namespace Obleza.Contracts.Interfaces.Services
{
    public interface IStorageService
    {
        string LocalSyncFolderPath { get; }
        string GetDatabasePath(TargetDatabase targetDatabase);
        string GetImageDatabasePath(TargetDatabase targetDatabase);
        Task<string> SaveExportData(string data, string suggestedFileName);
        Stream CreateUploadStatusFile(string filename);
        Task<Stream> CreateLastSyncIDFile(string filename, string content);
        /// <summary>
        /// Takes the database content as a MemoryStream, with the TargetDatabase choosing where it
        /// is stored.
        /// </summary>
        void StoreDatabaseFile(MemoryStream file, TargetDatabase target);
        void StoreImageDatabaseFile(MemoryStream file, TargetDatabase target);
        Stream GetStreamFromCloudSyncDatabase();
        Stream GetStreamFromSyncDataZip();
        Stream GetStreamFromSyncImageZip();
        void PerformBeforeSyncBackup();
        Task<bool> PrepareLocalSyncFolder();
        void CopyLocalDatabaseToSyncPath();
        void CopyLocalImageDatabaseToSyncPath();
        /// <summary>
        /// Unlike the other copy methods, this one is awaited and yields a boolean result.
        /// </summary>
        Task<bool> CopySyncDatabaseToLocalPath();
        void CopySyncImageDatabaseToLocalPath();
        void CreateLocalBackup();
        Task<string> CreateDatabaseBackupAsync(string suggestedFileName);
        Task<string> RestoreDatabaseBackupAsync();
    }
}
