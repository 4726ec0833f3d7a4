// Stand-in for Microsoft.Identity.Client: the builder of the public client application. The
// settings are kept but nothing talks to a sign-in server.
namespace Microsoft.Identity.Client
{
    /// <summary>
    /// Keeps client id, redirect URI and authority; the keychain group and validateAuthority
    /// arguments are ignored.
    /// </summary>
    public class PublicClientApplicationBuilder
    {
        private readonly string _clientId;
        private string _redirectUri;
        private string _authority;

        private PublicClientApplicationBuilder(string clientId)
        {
            _clientId = clientId;
        }

        public static PublicClientApplicationBuilder Create(string clientId)
        {
            return new PublicClientApplicationBuilder(clientId);
        }

        public PublicClientApplicationBuilder WithIosKeychainSecurityGroup(string keychainSecurityGroup)
        {
            return this;
        }

        public PublicClientApplicationBuilder WithRedirectUri(string redirectUri)
        {
            _redirectUri = redirectUri;
            return this;
        }

        public PublicClientApplicationBuilder WithAuthority(string authorityUri, bool validateAuthority = true)
        {
            _authority = authorityUri;
            return this;
        }

        public IPublicClientApplication Build()
        {
            return new PublicClientApplication(_clientId, _redirectUri, _authority);
        }
    }
}
