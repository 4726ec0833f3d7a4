// Stand-in for Xamarin.Forms.Platform.Android (the app's isolated storage): files in an
// "IsolatedStorage" folder under the app's data folder.
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Unlike the Android platform, which wraps .NET isolated storage, this stub keeps files in an
    /// ordinary IsolatedStorage folder under ApplicationData, joining each path with Path.Combine.
    /// </summary>
    class FolderStorage : IIsolatedStorageFile
    {
        static string Full(string path)
        {
            var data = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify);
            return Path.Combine(data, "IsolatedStorage", path);
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Full(path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(Full(path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}
