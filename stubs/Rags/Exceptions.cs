// Stand-in for the Rags library: its exceptions namespace, of which the app uses no member.
namespace Rags.Exceptions
{
    internal static class Exceptions
    {
    }
}
