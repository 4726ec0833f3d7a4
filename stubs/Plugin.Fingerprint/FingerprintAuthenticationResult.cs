// Stand-in for Plugin.Fingerprint's FingerprintAuthenticationResult: whether the touch succeeded.
namespace Plugin.Fingerprint.Abstractions
{
    public class FingerprintAuthenticationResult
    {
        public bool Authenticated { get; internal set; }
    }
}
