// Stand-in for Microsoft.AppCenter.Analytics: each event is written to the Serilog log.
using System.Collections.Generic;
using Serilog;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Log.Information("Analytics event {Name} {@Properties}", name, properties);
        }
    }
}
