// Stand-in for Microsoft.Identity.Client: silent token request. It answers with a token for the
// account that is signed in here, else throws MsalUiRequiredException.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
    public class AcquireTokenSilentParameterBuilder
    {
        private readonly IEnumerable<string> _scopes;
        private readonly IAccount _account;

        internal AcquireTokenSilentParameterBuilder(IEnumerable<string> scopes, IAccount account)
        {
            _scopes = scopes;
            _account = account;
        }

        public async Task<AuthenticationResult> ExecuteAsync()
        {
            var userName = LocalAccountStore.Read();
            if (_account == null || userName == null || userName != _account.Username)
            {
                throw new MsalUiRequiredException("user_null", "No account is signed in; an interactive sign-in is required.");
            }
            return new AuthenticationResult(LocalAccountStore.TokenFor(userName), new LocalAccount(userName), _scopes);
        }
    }
}
