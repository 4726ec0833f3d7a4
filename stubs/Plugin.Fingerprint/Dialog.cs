// Stand-in for Plugin.Fingerprint's Dialog namespace: the app only imports it, so it holds
// nothing the app can use.
namespace Plugin.Fingerprint.Dialog
{
    internal static class DialogNamespace
    {
    }
}
