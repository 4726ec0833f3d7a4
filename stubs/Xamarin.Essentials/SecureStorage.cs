// Stand-in for Xamarin.Essentials SecureStorage: values kept in "securestorage.json" in the app's
// data folder (not encrypted: there is no device key store here).
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        const string FileName = "securestorage.json";

        public static Task<string> GetAsync(string key)
        {
            lock (KeyValueFile.Lock)
            {
                KeyValueFile.Load(FileName).TryGetValue(key, out var value);
                return Task.FromResult(value);
            }
        }

        /// <summary>
        /// Unlike the library, which throws ArgumentNullException for a null value, this stub
        /// stores the null and GetAsync gives it back. It also has no RemoveAll.
        /// </summary>
        public static Task SetAsync(string key, string value)
        {
            lock (KeyValueFile.Lock)
            {
                var values = KeyValueFile.Load(FileName);
                values[key] = value;
                KeyValueFile.Save(FileName, values);
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (KeyValueFile.Lock)
            {
                var values = KeyValueFile.Load(FileName);
                var removed = values.Remove(key);
                if (removed)
                {
                    KeyValueFile.Save(FileName, values);
                }
                return removed;
            }
        }
    }
}
