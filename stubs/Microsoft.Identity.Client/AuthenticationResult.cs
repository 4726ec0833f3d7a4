// Stand-in for Microsoft.Identity.Client: the result of a token request.
using System.Collections.Generic;

namespace Microsoft.Identity.Client
{
    /// <summary>
    /// Only token, account and scopes are kept.
    /// </summary>
    public class AuthenticationResult
    {
        internal AuthenticationResult(string accessToken, IAccount account, IEnumerable<string> scopes)
        {
            AccessToken = accessToken;
            Account = account;
            Scopes = scopes;
        }

        public string AccessToken { get; }
        public IAccount Account { get; }
        public IEnumerable<string> Scopes { get; }
    }
}
