/*
 * Gets tokens for Microsoft Graph through an MSAL public client app and keeps a GraphServiceClient
 * that adds a silently acquired token to each request. The constructor builds the client app with
 * a redirect chosen for the platform. SignInAsync tries a silent token for the first cached
 * account and falls back to an interactive prompt. It then rebuilds the Graph client from the
 * token cache and saves the access token in secure storage. InitializeGraphClientAsync sets
 * IsSignedIn and loads UserName and UserEmail. Callers read GraphClient, IsSignedIn and UserEmail
 * after InitAsync or SignInAsync, and SignOutAsync empties the cache and the stored token.
 */
using Obleza.Contracts;
using Microsoft.Graph;
using Microsoft.Identity.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Obleza.Services
{
    public class MSAuthService
    {
        public string iOSKeychainSecurityGroup;

        /// <summary>
        /// Chooses the redirect by runtime platform; on any platform other than Android, iOS or UWP
        /// it yields an empty string, and the constructor passes that to WithRedirectUri.
        /// </summary>
        public static string RedirectUri
        {
            get
            {
                var redirect = string.Empty;
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    redirect = Constants.AndroidRedirect;
                }
                else if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    redirect = Constants.iOSRedirect;
                }
                else if (DeviceInfo.Platform == DevicePlatform.UWP)
                {
                    redirect = Constants.WindowsRedirect;
                }
                return redirect;
            }

        }

        private readonly IPublicClientApplication _pca;

        /// <summary>
        /// Static and set from outside. When it is null, the first interactive path skips
        /// WithParentActivityOrWindow, but the retry after MsalUiRequiredException passes it
        /// regardless.
        /// </summary>
        public static object ParentWindow { get; set; }

        /// <summary>
        /// The same array is used for silent, interactive and per-request token calls, so changing
        /// it changes what every later request asks for.
        /// </summary>
        public string[] Scopes = { "User.Read", "MailboxSettings.Read", "Files.ReadWrite.All" };

        public string UserName { get; set; }
        public string UserEmail { get; set; }
        public bool IsSignedIn { get; set; }

        /// <summary>
        /// Stays null until InitializeGraphClientAsync finds at least one cached account.
        /// </summary>
        public GraphServiceClient GraphClient;



        public MSAuthService()
        {
            // The second argument of WithAuthority turns on authority validation for the
            // multi-tenant "common" endpoint.
            var builder = PublicClientApplicationBuilder.Create(Constants.OneDriveClientID)
                .WithIosKeychainSecurityGroup(Constants.iOSAppId)
                .WithRedirectUri(RedirectUri)
                .WithAuthority("https://login.microsoftonline.com/common", true);

            _pca = builder.Build();
        }

        public async Task InitAsync()
        {
            await InitializeGraphClientAsync();
        }

        /// <summary>
        /// Returns false only when token acquisition threw; the Graph client is rebuilt from the
        /// cache either way.
        /// </summary>
        public async Task<bool> SignInAsync()
        {
            var result = true;
            AuthenticationResult authResult = null;
            try
            {
                // Only the first cached account is tried, so with several cached accounts the rest
                // are ignored.
                var onedriveAccount = (await _pca.GetAccountsAsync()).FirstOrDefault();
                if (onedriveAccount != null)
                {
                    authResult = await _pca.AcquireTokenSilent(Scopes, onedriveAccount).ExecuteAsync();
                }
                else
                {
                    // UWP keeps MSAL's default browser, while the other platforms force the
                    // embedded web view.
                    var acquireInteractive = DeviceInfo.Platform == DevicePlatform.UWP ? _pca.AcquireTokenInteractive(Scopes)
                                                                                       : _pca.AcquireTokenInteractive(Scopes).WithUseEmbeddedWebView(true);

                    if (ParentWindow != null)
                        acquireInteractive = acquireInteractive.WithParentActivityOrWindow(ParentWindow);

                    authResult = await acquireInteractive.ExecuteAsync();
                }
            }
            catch (MsalUiRequiredException)
            {
                try
                {
                    // A silent call failed because user interaction is required, so it retries
                    // with an interactive prompt.
                    authResult = await _pca.AcquireTokenInteractive(Scopes).WithParentActivityOrWindow(ParentWindow).WithUseEmbeddedWebView(true).ExecuteAsync();
                }
                catch (Exception)
                {
                    result = false;

                }
            }
            catch (Exception)
            {
                result = false;

            }

            // Runs even after a failed sign-in, so IsSignedIn and GraphClient follow what is in
            // the token cache.
            await InitializeGraphClientAsync();

            // The token is saved only when one was acquired; OneDriveConnectionService reads this
            // key and SignOutAsync removes it.
            if (authResult != null)
                await Xamarin.Essentials.SecureStorage.SetAsync("AccessToken", authResult?.AccessToken);

            return result;
        }

        /// <summary>
        /// With a cached account, builds a client whose delegate calls AcquireTokenSilent before
        /// every request, letting MSAL renew expired tokens. It then loads the profile and sets
        /// IsSignedIn. Any exception is swallowed, so a failed profile request leaves IsSignedIn at
        /// its previous value after GraphClient has already been replaced.
        /// </summary>
        async Task InitializeGraphClientAsync()
        {
            // The lambda below captures this account list, so the client keeps using the first
            // account found here until it is rebuilt.
            var accounts = await _pca.GetAccountsAsync();
            try
            {
                if (accounts.Count() > 0)
                {


                    GraphClient = new GraphServiceClient(new DelegateAuthenticationProvider(async (requestMessage) =>
                    {
                        // Retrieve an access token for Microsoft Graph (gets a fresh token if needed).
                        var authResult = await _pca.AcquireTokenSilent(Scopes, accounts.FirstOrDefault())
                            .ExecuteAsync();

                        // Add the access token in the Authorization header of the API request.
                        requestMessage.Headers.Authorization =
                            new AuthenticationHeaderValue("Bearer", authResult.AccessToken);
                    })
                    );

                    await GetUserInfo();

                    IsSignedIn = true;
                }
                else
                {
                    IsSignedIn = false;
                }
            }
            catch (Exception) { }



        }


        /// <summary>
        /// Requests only four user properties. An account with no mail address gets its user
        /// principal name as UserEmail.
        /// </summary>
        async Task GetUserInfo()
        {
            // Get the signed in user
            var user = await GraphClient.Me.Request()
                .Select(u => new
                {
                    // Only request specific properties
                    u.DisplayName,
                    u.Mail,
                    u.MailboxSettings,
                    u.UserPrincipalName
                })
                .GetAsync();

            UserName = user.DisplayName;
            UserEmail = string.IsNullOrEmpty(user.Mail) ? user.UserPrincipalName : user.Mail;

        }

        /// <summary>
        /// After each removal it queries the cache again until it is empty, so every account is
        /// removed. Returns false if any call threw, which can leave some accounts removed and the
        /// stored token still present.
        /// </summary>
        public async Task<bool> SignOutAsync()
        {
            try
            {
                var accounts = await _pca.GetAccountsAsync();

                // Remove all tokens from this app
                while (accounts.Any())
                {
                    await _pca.RemoveAsync(accounts.FirstOrDefault());
                    accounts = await _pca.GetAccountsAsync();
                }

                // Remove token from secure storage
                Xamarin.Essentials.SecureStorage.Remove("AccessToken");

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

    }
}
