// Stand-in for Microsoft.AppCenter: starting App Center only writes a line to the Serilog log;
// nothing is sent anywhere.
using System;
using System.Linq;
using Serilog;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static LogLevel LogLevel { get; set; }

        public static void Start(string appSecret, params Type[] services)
        {
            Log.Information("AppCenter started with {Services}", services.Select(s => s.Name).ToArray());
        }
    }
}
