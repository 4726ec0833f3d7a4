// Stand-in for Syncfusion.Data: the app imports Syncfusion.Data.Extensions but uses nothing from
// it.
namespace Syncfusion.Data.Extensions
{
    internal static class NamespaceMarker
    {
    }
}
