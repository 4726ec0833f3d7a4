// Stand-in for Plugin.Fingerprint's sensor: there is no sensor unless the environment variable
// OBLEZA_FINGERPRINT is "1"; then a sensor is there and every touch succeeds. The variable is
// read on each call.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    internal class FingerprintImplementation : IFingerprint
    {
        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
        {
            return Task.FromResult(HasSensor());
        }

        public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default)
        {
            return Task.FromResult(new FingerprintAuthenticationResult { Authenticated = HasSensor() });
        }

        private static bool HasSensor()
        {
            return Environment.GetEnvironmentVariable("OBLEZA_FINGERPRINT") == "1";
        }
    }
}
