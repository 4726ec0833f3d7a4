// Stand-in for Xamarin.CommunityToolkit: the app imports Xamarin.CommunityToolkit.Helpers but uses
// nothing from it.
namespace Xamarin.CommunityToolkit.Helpers
{
    internal static class NamespaceMarker
    {
    }
}
