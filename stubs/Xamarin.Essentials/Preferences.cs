// Stand-in for Xamarin.Essentials Preferences: values kept in "preferences.json" in the app's data
// folder.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Unlike the library, which keeps values in Android shared preferences, this stub stores every
    /// value as invariant-culture text in one JSON file. It has no ContainsKey, no float overloads
    /// and no overloads taking a sharedName.
    /// </summary>
    public static class Preferences
    {
        const string FileName = "preferences.json";

        public static void Remove(string key)
        {
            lock (KeyValueFile.Lock)
            {
                var values = KeyValueFile.Load(FileName);
                if (values.Remove(key))
                {
                    KeyValueFile.Save(FileName, values);
                }
            }
        }

        public static void Clear()
        {
            lock (KeyValueFile.Lock)
            {
                KeyValueFile.Save(FileName, new Dictionary<string, string>());
            }
        }

        public static string Get(string key, string defaultValue)
        {
            return Read(key, defaultValue, s => s);
        }

        public static bool Get(string key, bool defaultValue)
        {
            return Read(key, defaultValue, bool.Parse);
        }

        public static int Get(string key, int defaultValue)
        {
            return Read(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));
        }

        public static long Get(string key, long defaultValue)
        {
            return Read(key, defaultValue, s => long.Parse(s, CultureInfo.InvariantCulture));
        }

        public static double Get(string key, double defaultValue)
        {
            return Read(key, defaultValue, s => double.Parse(s, CultureInfo.InvariantCulture));
        }

        public static DateTime Get(string key, DateTime defaultValue)
        {
            return Read(key, defaultValue, s => DateTime.FromBinary(long.Parse(s, CultureInfo.InvariantCulture)));
        }

        public static void Set(string key, string value)
        {
            Write(key, value);
        }

        public static void Set(string key, bool value)
        {
            Write(key, value.ToString());
        }

        public static void Set(string key, int value)
        {
            Write(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Set(string key, long value)
        {
            Write(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Set(string key, double value)
        {
            Write(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void Set(string key, DateTime value)
        {
            Write(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));
        }

        static T Read<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (KeyValueFile.Lock)
            {
                var values = KeyValueFile.Load(FileName);
                if (!values.TryGetValue(key, out var text) || text == null)
                {
                    return defaultValue;
                }
                try
                {
                    return parse(text);
                }
                catch (FormatException)
                {
                    return defaultValue;
                }
            }
        }

        static void Write(string key, string value)
        {
            lock (KeyValueFile.Lock)
            {
                var values = KeyValueFile.Load(FileName);
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
                KeyValueFile.Save(FileName, values);
            }
        }
    }
}
