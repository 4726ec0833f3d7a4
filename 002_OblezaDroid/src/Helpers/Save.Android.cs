/*
 * Writes an in-memory stream to a named file in an OblezaExport folder and returns the file's
 * path. If any step throws, it returns an empty string instead.
 */
using Obleza.Contracts.Interfaces.Helpers;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
[assembly: Xamarin.Forms.Dependency(typeof(Obleza.Droid.Helpers.SaveAndroid))]
namespace Obleza.Droid.Helpers
{
    public class SaveAndroid : ISave
    {
        public async Task<string> Save(string filename, string contentType, MemoryStream stream)
        {
            var savedFilePath = string.Empty;

            try
            {
                string exPath = null;

                // Emulated external storage puts the folder under the external storage root.
                // Otherwise the folder is placed under the MyDocuments special folder.
                if (global::Android.OS.Environment.IsExternalStorageEmulated)
                {
                    exPath = global::Android.OS.Environment.ExternalStorageDirectory.ToString();
                }
                else
                {
                    System.Environment.SpecialFolder folder = System.Environment.SpecialFolder.MyDocuments;
                    exPath = System.Environment.GetFolderPath(folder);
                }

                Java.IO.File directory = new Java.IO.File(exPath + "/OblezaExport");
                // The result of Mkdir is ignored, so an existing folder is reused. An existing
                // file with the same name is deleted, so the whole stream array is written to a
                // fresh file.
                directory.Mkdir();

                Java.IO.File file = new Java.IO.File(directory, filename);
                if (file.Exists())
                {
                    file.Delete();
                }

                Java.IO.FileOutputStream outputStream = new Java.IO.FileOutputStream(file);
                outputStream.Write(stream.ToArray());
                outputStream.Flush();
                outputStream.Close();

                savedFilePath = file.Path;
            }
            catch (Exception)
            {

            }

            return savedFilePath;
        }
    }
}
