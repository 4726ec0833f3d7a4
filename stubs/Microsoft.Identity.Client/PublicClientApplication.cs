// Stand-in for Microsoft.Identity.Client: the client application. Its account cache is the local
// account file kept by LocalAccountStore.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
    /// <summary>
    /// Its account cache is a single locally stored name, so GetAccountsAsync lists at most one
    /// account and RemoveAsync clears it only for a matching name.
    /// </summary>
    internal class PublicClientApplication : IPublicClientApplication
    {
        internal PublicClientApplication(string clientId, string redirectUri, string authority)
        {
            ClientId = clientId;
            RedirectUri = redirectUri;
            Authority = authority;
        }

        internal string ClientId { get; }
        internal string RedirectUri { get; }
        internal string Authority { get; }

        public async Task<IEnumerable<IAccount>> GetAccountsAsync()
        {
            var accounts = new List<IAccount>();
            var userName = LocalAccountStore.Read();
            if (userName != null)
            {
                accounts.Add(new LocalAccount(userName));
            }
            return accounts;
        }

        public AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account)
        {
            return new AcquireTokenSilentParameterBuilder(scopes, account);
        }

        public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes)
        {
            return new AcquireTokenInteractiveParameterBuilder(scopes);
        }

        public async Task RemoveAsync(IAccount account)
        {
            var userName = LocalAccountStore.Read();
            if (account != null && userName == account.Username)
            {
                LocalAccountStore.Clear();
            }
        }
    }
}
