// Stand-in for Xamarin.Essentials FileResult: a picked file on disk; its content type follows its
// extension.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Unlike the library, which asks Android for a file's MIME type, this stub maps a few
    /// extensions through a fixed table, so any other file, such as "scan.pdf", gets
    /// application/octet-stream.
    /// </summary>
    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
            ContentType = ContentTypeOf(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; set; }

        public string ContentType { get; set; }

        public Task<Stream> OpenReadAsync()
        {
            return Task.FromResult<Stream>(File.OpenRead(FullPath));
        }

        internal static FileResult FromSetting(string variable)
        {
            var path = Environment.GetEnvironmentVariable(variable);
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            return new FileResult(Path.GetFullPath(path));
        }

        static string ContentTypeOf(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".png":
                    return "image/png";
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".gif":
                    return "image/gif";
                case ".svg":
                    return "image/svg+xml";
                case ".csv":
                    return "text/csv";
                case ".txt":
                    return "text/plain";
                case ".zip":
                    return "application/zip";
                default:
                    return "application/octet-stream";
            }
        }
    }
}
