// Stand-in for Xamarin.Essentials storage: a JSON file of string values in the app's data folder
// (the folder is read afresh at each call).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Each call reads or rewrites the whole JSON file. A missing file, or one holding JSON null,
    /// loads as an empty dictionary, while malformed JSON throws.
    /// </summary>
    static class KeyValueFile
    {
        internal static readonly object Lock = new object();

        static string PathOf(string fileName)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify);
            return Path.Combine(folder, fileName);
        }

        internal static Dictionary<string, string> Load(string fileName)
        {
            var path = PathOf(fileName);
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
        }

        internal static void Save(string fileName, Dictionary<string, string> values)
        {
            var path = PathOf(fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
