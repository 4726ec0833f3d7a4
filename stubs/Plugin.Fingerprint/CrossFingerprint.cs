// Stand-in for Plugin.Fingerprint's CrossFingerprint: the device's fingerprint sensor.
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new FingerprintImplementation();
    }
}
