/*
 * Backs the app's cloud sync on the user's drive through the GraphServiceClient taken from
 * MSAuthService. Uploads zip the local database and image database and PUT each zip to a fixed
 * path. Downloads fetch those zips, store them through IStorageService and extract them into the
 * local sync folder. Marker files hold XML-serialized LastSyncInfo, and a "syncing.txt" status
 * file signals a sync in progress through its modified time. InitAsync must run first because it
 * creates the auth service and drive client; SignInAsync refreshes them after an interactive
 * login. Most methods swallow exceptions and return null, empty, false or DateTime.MinValue.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.IO.Compression;
using Microsoft.Graph;
using Obleza.Resources;
using Obleza.Contracts;
using System.Threading.Tasks;
using Obleza.Helpers;
using Xamarin.Essentials;
using System.Text;
using Obleza.Contracts.Enums;
using Obleza.Contracts.Messages;
using Obleza.Contracts.Interfaces.Services;
using Xamarin.Forms;
using System.Linq;
using Serilog;

namespace Obleza.Services
{
    /// <summary>
    /// Reads and writes the backup zips, sync markers and syncing status file under the
    /// valrilin/obleza folder of the signed-in user's drive.
    /// </summary>
    public class OneDriveConnectionService
    {
        protected string _token;
        IStorageService _storageService;
        /// <summary>
        /// Local names for the two marker files; ClearOneDriveData matches remote items by these
        /// names, and the remote paths below spell the same names out in full.
        /// </summary>
        private const string LASTDATAFILENAME = "LastDataSyncID.txt";
        private const string LASTIMAGEFILENAME = "LastImageSyncID.txt";

        /// <summary>
        /// Created lazily by InitAsync; DoLogoutAsync and SignInAsync dereference it, so calling
        /// them before InitAsync throws.
        /// </summary>
        private MSAuthService _authService;

        public string LoggedAccount { get; set; }

        /// <summary>
        /// Null until InitAsync finds a cached account or SignInAsync succeeds. Methods with a
        /// catch then return their default, while DeleteStatusFile and ClearOneDriveData throw.
        /// </summary>
        private GraphServiceClient _oneDriveClient;

        public bool IsLoggedIn { get; set; }

        public OneDriveConnectionService()
        {
            // Needs an IStorageService registered with the Xamarin.Forms DependencyService before
            // this constructor runs.
            _storageService = DependencyService.Get<IStorageService>();
            LoggedAccount = AppResources.NotConnectedString;
        }

        /// <summary>
        /// Reads the token that MSAuthService.SignInAsync saved; if the read throws, the message is
        /// written to the console and an empty string is returned.
        /// </summary>
        private async Task<string> CheckConnectionStatusAsync()
        {
            var token = String.Empty;
            try
            {
                token = await SecureStorage.GetAsync("AccessToken");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return token;
        }

        /// <summary>
        /// XML round trip used for the marker files; SerializeToString uses the object's runtime
        /// type, so a subclass of LastSyncInfo would serialize with its own root element.
        /// </summary>
        private T DeserializeFromString<T>(string xml)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        private string SerializeToString(object obj)
        {
            var serializer = new XmlSerializer(obj.GetType());
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, obj);
                return (writer.ToString());
            }
        }

        public async Task DoLogoutAsync()
        {
            // The sign-out result is ignored, so the local state below is reset even if cache
            // removal failed.
            await _authService.SignOutAsync();
            IsLoggedIn = false;
            _token = string.Empty;
            LoggedAccount = AppResources.NotConnectedString;
        }

        /// <summary>
        /// Only the first call creates the auth service and copies its state; later calls do
        /// nothing. A client created after an interactive login reaches this class only through
        /// SignInAsync.
        /// </summary>
        public async Task InitAsync(bool force = false)
        {
            // Captured before _authService is assigned so that both blocks run only on the first
            // call.
            var isInitialized = _authService != null;

            if (!isInitialized)
            {
                _authService = new MSAuthService();
            }

            if (!isInitialized)
            {
                await _authService.InitAsync();
                _oneDriveClient = _authService.GraphClient;
                IsLoggedIn = _authService.IsSignedIn;

                if (!string.IsNullOrEmpty(_authService.UserEmail))
                {
                    LoggedAccount = _authService.UserEmail;
                }
                else
                {
                    LoggedAccount = AppResources.NotConnectedString;
                }
            }
        }

        /// <summary>
        /// Reads the whole marker as UTF-8 XML. It returns null and logs the message when the file
        /// is missing or unreadable, or when the content is not a MemoryStream, because
        /// StreamReader then throws on null.
        /// </summary>
        public async Task<LastSyncInfo> GetDataLastSyncInfo()
        {
            LastSyncInfo lastSyncData = null;
            try
            {
                var result = await _oneDriveClient.Drive.Root.ItemWithPath("valrilin/obleza/LastDataSyncID.txt").Content.Request().GetAsync() as MemoryStream;
                var file = new StreamReader(result, new UTF8Encoding()).ReadToEnd();
                lastSyncData = DeserializeFromString<LastSyncInfo>(file);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
            return lastSyncData;
        }

        /// <summary>
        /// Same as GetDataLastSyncInfo for the image marker, but failures are not logged.
        /// </summary>
        public async Task<LastSyncInfo> GetImageLastSyncInfo()
        {
            LastSyncInfo lastSyncData = null;

            try
            {
                var result = await _oneDriveClient.Drive.Root.ItemWithPath("valrilin/obleza/LastImageSyncID.txt").Content.Request().GetAsync() as MemoryStream;
                var file = new StreamReader(result, new UTF8Encoding()).ReadToEnd();
                lastSyncData = DeserializeFromString<LastSyncInfo>(file);
            }
            catch (Exception)
            {
            }

            return lastSyncData;
        }

        /// <summary>
        /// The returned item id is what DeleteStatusFile expects; it is empty on failure. Other
        /// devices see the file's modified time through GetSyncInProgressDate.
        /// </summary>
        public async Task<string> UploadStatusFile()
        {
            string fileID = string.Empty;
            try
            {
                var syncFileName = "syncing.txt";
                using (var file = _storageService.CreateUploadStatusFile(syncFileName))
                {
                    var response = await _oneDriveClient.Drive.Root.ItemWithPath("valrilin/obleza/" + syncFileName).Content.Request().PutAsync<DriveItem>(file);
                    fileID = response.Id;
                }
            }
            catch (Exception)
            {
            }

            return fileID;
        }

        public async Task DeleteStatusFile(string syncStatusFileID)
        {
            // There is no catch here, so an empty or stale id, or a missing client, throws to the
            // caller.
            await _oneDriveClient.Drive.Items[syncStatusFileID].Request().DeleteAsync();
        }

        public async Task UploadDataLastSyncID(LastSyncInfo lastSyncData)
        {
            try
            {
                // Writes a local marker file, then PUT replaces the remote one. Failures are
                // swallowed, so the caller cannot tell whether the marker was updated.
                using (var file = await _storageService.CreateLastSyncIDFile(LASTDATAFILENAME, SerializeToString(lastSyncData)))
                    await _oneDriveClient.Drive.Root.ItemWithPath("valrilin/obleza/LastDataSyncID.txt").Content.Request().PutAsync<DriveItem>(file);
            }
            catch (Exception)
            {
            }
        }

        public async Task UploadImageLastSyncID(LastSyncInfo lastSyncData)
        {
            try
            {
                using (var file = await _storageService.CreateLastSyncIDFile(LASTIMAGEFILENAME, SerializeToString(lastSyncData)))
                    await _oneDriveClient.Drive.Root.ItemWithPath("valrilin/obleza/LastImageSyncID.txt").Content.Request().PutAsync<DriveItem>(file);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Tries the zip format first. If fetching, storing or the call into UnZipDatabase throws,
        /// it falls back to the older uncompressed database and stores it as CloudSync without
        /// extraction. A content stream that is not a MemoryStream throws nothing, so that case
        /// does not reach the fallback.
        /// </summary>
        public async Task DownloadDatabase()
        {
            var shouldCheckOldDatabase = false;
            try
            {
                var syncZipStream = await _oneDriveClient.Drive.Root.ItemWithPath("valrilin/obleza/" + Constants.SyncZipName).Content.Request().GetAsync();

                if (syncZipStream != null)
                {
                    var syncZipMemoryStream = syncZipStream as MemoryStream;

                    if (syncZipMemoryStream != null)
                    {
                        _storageService.StoreDatabaseFile(syncZipMemoryStream, TargetDatabase.ZipSync);
                        // UnZipDatabase catches its own exceptions, so a failed extraction does
                        // not switch to the older file.
                        await UnZipDatabase(_storageService.GetDatabasePath(TargetDatabase.ZipSync), _storageService.LocalSyncFolderPath);
                    }
                }
            }
            catch
            {
                shouldCheckOldDatabase = true;
            }

            if (shouldCheckOldDatabase)
            {
                try
                {
                    //try to download old sync file if zip not found
                    var oldCloudFile = await _oneDriveClient.Drive.Root.ItemWithPath("valrilin/obleza/" + Constants.OneDriveDBName).Content.Request().GetAsync();

                    if (oldCloudFile != null)
                    {
                        var memoryStreamsynccloudFile = oldCloudFile as MemoryStream;

                        if (memoryStreamsynccloudFile != null)
                        {
                            _storageService.StoreDatabaseFile(memoryStreamsynccloudFile, TargetDatabase.CloudSync);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Images have no older-format fallback; any failure leaves local files unchanged and is
        /// swallowed.
        /// </summary>
        public async Task DownloadImagesDatabase()
        {
            try
            {
                var syncImagesZipStream = await _oneDriveClient.Drive.Root.ItemWithPath("valrilin/obleza/" + Constants.SyncImagesZipName).Content.Request().GetAsync();

                if (syncImagesZipStream != null)
                {
                    var syncImagesZipMemoryStream = syncImagesZipStream as MemoryStream;

                    if (syncImagesZipMemoryStream != null)
                    {
                        _storageService.StoreImageDatabaseFile(syncImagesZipMemoryStream, TargetDatabase.ZipSync);
                        await UnZipDatabase(_storageService.GetImageDatabasePath(TargetDatabase.ZipSync), _storageService.LocalSyncFolderPath);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Searches only the first page of children. It returns DateTime.MinValue when
        /// "syncing.txt" is absent or the call fails.
        /// </summary>
        public async Task<DateTime> GetSyncInProgressDate(string folderID)
        {
            var date = DateTime.MinValue;

            try
            {
                var files = await _oneDriveClient.Drive.Items[folderID].Children.Request().Expand("thumbnails").GetAsync();

                var checkIfFileWithName = files.CurrentPage.FirstOrDefault(f => f.Name == "syncing.txt");
                if (checkIfFileWithName != null)
                {
                    // DateTimeOffset.DateTime drops the offset, so the result carries the stored
                    // clock time with Unspecified kind.
                    date = checkIfFileWithName.LastModifiedDateTime.Value.DateTime;
                }
            }
            catch (Exception)
            {
            }

            return date;
        }

        /// <summary>
        /// Finds or creates valrilin/obleza in the drive root, comparing names without case, and
        /// returns the obleza id; on failure the result is empty.
        /// </summary>
        public async Task<string> GetFolderID()
        {
            var folderID = string.Empty;

            try
            {
                var files = await _oneDriveClient.Drive.Root.Children.Request().Expand("thumbnails").GetAsync();

                var valrilinFolder = files.CurrentPage.FirstOrDefault(folder => folder.Name.ToLower() == "valrilin");

                if (valrilinFolder == null)
                {
                    var driveItem = new DriveItem()
                    {
                        Name = "valrilin",
                        Folder = new Folder()
                    };
                    valrilinFolder = await _oneDriveClient.Drive.Root.Children.Request()
                        .AddAsync(driveItem);
                }

                if (valrilinFolder != null)
                {
                    // The second lookup lists only the children of the valrilin folder, so a
                    // top-level "obleza" folder is not matched.
                    var files2 = await _oneDriveClient.Drive.Items[valrilinFolder.Id].Children.Request().Expand("thumbnails").GetAsync();
                    var oblezaFolder = files2.CurrentPage.FirstOrDefault(folder => folder.Name.ToLower() == "obleza");

                    if (oblezaFolder == null)
                    {
                        var driveItem = new DriveItem()
                        {
                            Name = "obleza",
                            Folder = new Folder()
                        };
                        oblezaFolder = await _oneDriveClient.Drive.Items[valrilinFolder.Id].Children.Request()
                            .AddAsync(driveItem);
                    }

                    return oblezaFolder.Id;

                }

            }
            catch (Exception)
            {

            }

            // Reached only when an exception was caught, so it returns the empty id.
            return folderID;

        }

        /// <summary>
        /// Archives the current zips by renaming them to
        /// "&lt;name&gt;_bck_&lt;n&gt;_&lt;yyyyMMdd&gt;.zip" and deletes both markers, so the next
        /// sync finds no remote state. Only the first page of children is examined, and exceptions
        /// propagate.
        /// </summary>
        public async Task ClearOneDriveData(string folderID)
        {

            var files = await _oneDriveClient.Drive.Items[folderID].Children.Request().GetAsync();

            var checkIfFile = files.CurrentPage.FirstOrDefault(f => f.Name == Constants.SyncZipName);

            var i = 0;
            // Uses the device's local date. For example, if backups with index 0 and 1 already
            // exist for today, the loop stops at n = 2.
            var newFileName = Constants.SyncZipNameNoExtension + "_bck_" + i + "_" + DateTime.Today.ToString("yyyyMMdd") + ".zip";

            while (files.CurrentPage.FirstOrDefault(f => f.Name == newFileName) != null)
            {
                i++;
                newFileName = Constants.SyncZipNameNoExtension + "_bck_" + i + "_" + DateTime.Today.ToString("yyyyMMdd") + ".zip";
            }

            // Carries only Name, so the update renames the item in place without moving or
            // changing its content.
            var renamedFile = new DriveItem()
            {
                Name = newFileName
            };
            if (checkIfFile != null)
            {
                await _oneDriveClient.Drive.Items[checkIfFile.Id].Request().UpdateAsync(renamedFile);
            }

            var checkIfLastSyncIDFile = files.CurrentPage.FirstOrDefault(f => f.Name == LASTDATAFILENAME);

            if (checkIfLastSyncIDFile != null)
            {
                // With the marker gone, GetDataLastSyncInfo returns null until a new one is
                // uploaded.
                await _oneDriveClient.Drive.Items[checkIfLastSyncIDFile.Id].Request().DeleteAsync();
            }

            var checkIfZipImageFile = files.CurrentPage.FirstOrDefault(f => f.Name == Constants.SyncImagesZipName);

            var imagesBackupNumber = 0;
            var newImagesFileName = Constants.SyncImagesZipNameNoExtension + "_bck_" + imagesBackupNumber + "_" + DateTime.Today.ToString("yyyyMMdd") + ".zip";

            while (files.CurrentPage.FirstOrDefault(f => f.Name == newImagesFileName) != null)
            {
                imagesBackupNumber++;
                newImagesFileName = Constants.SyncImagesZipNameNoExtension + "_bck_" + imagesBackupNumber + "_" + DateTime.Today.ToString("yyyyMMdd") + ".zip";
            }

            var renamedImageFile = new DriveItem()
            {
                Name = newImagesFileName
            };
            if (checkIfZipImageFile != null)
            {
                await _oneDriveClient.Drive.Items[checkIfZipImageFile.Id].Request().UpdateAsync(renamedImageFile);
            }

            var checkIfLastSyncIDImagesFile = files.CurrentPage.FirstOrDefault(f => f.Name == LASTIMAGEFILENAME);

            if (checkIfLastSyncIDImagesFile != null)
            {
                await _oneDriveClient.Drive.Items[checkIfLastSyncIDImagesFile.Id].Request().DeleteAsync();
            }
        }

        /// <summary>
        /// Writes one entry named after the source file, without its directory. It returns true
        /// when the zip exists afterwards; exceptions are written to the console and give false.
        /// </summary>
        private async Task<bool> ZipDatabase(string databasePath, string targetPath)
        {
            var isDone = false;

            // The blocking compression runs on the thread pool, off the caller's thread.
            await Task.Run(() =>
            {
                try
                {
                    // ZipArchiveMode.Create opens the target with FileMode.CreateNew, which throws
                    // if the file already exists, so any earlier zip is deleted first.
                    if (File.Exists(targetPath))
                    {
                        File.Delete(targetPath);
                    }
                    using (var zip = ZipFile.Open(targetPath, ZipArchiveMode.Create))
                    {
                        zip.CreateEntryFromFile(databasePath, Path.GetFileName(databasePath), CompressionLevel.Optimal);
                    }
                    isDone = File.Exists(targetPath);

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            });

            return isDone;
        }

        /// <summary>
        /// Exceptions are written to the console and not rethrown, so callers cannot detect a
        /// failed extraction from an exception.
        /// </summary>
        private async Task<bool> UnZipDatabase(string zipPath, string targetPath)
        {
            var isDone = false;

            await Task.Run(() =>
            {
                try
                {
                    // Files from an earlier extraction are overwritten.
                    ZipFile.ExtractToDirectory(zipPath, targetPath, true);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            });

            return isDone;
        }

        /// <summary>
        /// Zips the CloudSync database into the ZipSync path, then uploads the stream the storage
        /// service provides for the data zip. It returns true only when PUT returned an item.
        /// </summary>
        public async Task<bool> UploadDatabase()
        {
            var uploaded = false;
            try
            {
                var fileName = Constants.SyncZipName;
                var dbPath = _storageService.GetDatabasePath(TargetDatabase.CloudSync);

                var dbZipPath = _storageService.GetDatabasePath(TargetDatabase.ZipSync);

                // Nothing is uploaded when zipping failed.
                if (!await ZipDatabase(dbPath, dbZipPath))
                {
                    return uploaded;
                }

                using (var file = _storageService.GetStreamFromSyncDataZip())
                {
                    var uploadedItem = await _oneDriveClient.Drive.Root.ItemWithPath("valrilin/obleza/" + fileName).Content.Request().PutAsync<DriveItem>(file);
                    if (uploadedItem != null)
                    {
                        uploaded = true;
                    }
                }
            }
            catch (Exception)
            {

            }

            return uploaded;
        }

        /// <summary>
        /// Same steps as UploadDatabase for the image database and its zip.
        /// </summary>
        public async Task<bool> UploadImagesDatabase()
        {
            var uploaded = false;
            try
            {
                var imageFile = Constants.SyncImagesZipName;
                var imageDB = _storageService.GetImageDatabasePath(TargetDatabase.CloudSync);
                var imageDBZip = _storageService.GetImageDatabasePath(TargetDatabase.ZipSync);

                // Nothing is uploaded when zipping failed.
                if (!await ZipDatabase(imageDB, imageDBZip))
                {
                    return uploaded;
                }

                using (var file = _storageService.GetStreamFromSyncImageZip())
                {
                    var uploadedItem = await _oneDriveClient.Drive.Root.ItemWithPath("valrilin/obleza/" + imageFile).Content.Request().PutAsync<DriveItem>(file);
                    if (uploadedItem != null)
                    {
                        uploaded = true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return uploaded;
        }

        public async Task SignInAsync()
        {
            // State is copied only when sign-in reported success; otherwise IsLoggedIn keeps its
            // previous value.
            if (await _authService.SignInAsync())
            {
                IsLoggedIn = _authService.IsSignedIn;
                LoggedAccount = _authService.UserEmail;
                _oneDriveClient = _authService.GraphClient;
            }

            // Sent whether or not sign-in succeeded, so subscribers to "Status" are notified
            // either way.
            MessagingCenter.Send(this, "Status", new OneDriveLoginMessage { LoggedIn = IsLoggedIn });
        }
    }
}
