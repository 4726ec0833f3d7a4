// Stand-in for Microsoft.AppCenter.Crashes' ErrorReport: the exception a crash report is about.
using System;

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorReport
    {
        public ErrorReport(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }
}
