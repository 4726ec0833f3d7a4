// Stand-in for Microsoft.AppCenter.Crashes: tracked errors are written to the Serilog log; no
// crash report is sent, so ShouldProcessErrorReport is only kept for whoever reads it.
using System;
using System.Collections.Generic;
using Serilog;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static Func<ErrorReport, bool> ShouldProcessErrorReport { get; set; }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Log.Error(exception, "Tracked error {@Properties}", properties);
        }
    }
}
