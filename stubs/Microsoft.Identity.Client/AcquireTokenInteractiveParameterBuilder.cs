// Stand-in for Microsoft.Identity.Client: interactive sign-in. No browser is shown; the local
// account (OBLEZA_ACCOUNT, else local@localhost) is signed in and kept in the app data folder.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
    public class AcquireTokenInteractiveParameterBuilder
    {
        private readonly IEnumerable<string> _scopes;

        internal AcquireTokenInteractiveParameterBuilder(IEnumerable<string> scopes)
        {
            _scopes = scopes;
        }

        public AcquireTokenInteractiveParameterBuilder WithUseEmbeddedWebView(bool useEmbeddedWebView)
        {
            return this;
        }

        public AcquireTokenInteractiveParameterBuilder WithParentActivityOrWindow(object parent)
        {
            return this;
        }

        public async Task<AuthenticationResult> ExecuteAsync()
        {
            var userName = LocalAccountStore.LocalUserName();
            LocalAccountStore.Write(userName);
            return new AuthenticationResult(LocalAccountStore.TokenFor(userName), new LocalAccount(userName), _scopes);
        }
    }
}
