// Stand-in for Microsoft.AppCenter's LogLevel.
namespace Microsoft.AppCenter
{
    public enum LogLevel
    {
        None
    }
}
