// Stand-in for Xamarin.Essentials Browser: there is no browser; each address opened is written to
// the log and kept in Opened (read by tests).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Serilog;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        public static readonly List<string> Opened = new List<string>();

        public static Task OpenAsync(string uri)
        {
            Log.Information("Browser: open {Uri}", uri);
            lock (Opened)
            {
                Opened.Add(uri);
            }
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Uri uri)
        {
            return OpenAsync(uri?.ToString());
        }
    }
}
