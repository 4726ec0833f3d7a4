// Stand-in for Microsoft.Graph: the client. Each request first runs the authentication provider on
// a request message (so the token is fetched as with the real service) and then works on the local
// drive folder; the signed-in user is read from the token the provider sets.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Microsoft.Graph
{
    public class GraphServiceClient
    {
        private const string BaseUrl = "https://graph.microsoft.com/v1.0/";

        private readonly IAuthenticationProvider _authenticationProvider;

        public GraphServiceClient(IAuthenticationProvider authenticationProvider)
        {
            _authenticationProvider = authenticationProvider;
        }

        public UserRequestBuilder Me
        {
            get { return new UserRequestBuilder(this); }
        }

        public DriveRequestBuilder Drive
        {
            get { return new DriveRequestBuilder(this); }
        }

        internal async Task<string> AuthenticateAsync(HttpMethod method, string resource)
        {
            using (var request = new HttpRequestMessage(method, BaseUrl + resource))
            {
                if (_authenticationProvider != null)
                {
                    await _authenticationProvider.AuthenticateRequestAsync(request);
                }
                return UserNameFromToken(request.Headers.Authorization?.Parameter);
            }
        }

        private static string UserNameFromToken(string token)
        {
            if (token != null && token.StartsWith("local."))
            {
                try
                {
                    return Encoding.UTF8.GetString(Convert.FromBase64String(token.Substring("local.".Length)));
                }
                catch (FormatException)
                {
                }
            }
            var userName = Environment.GetEnvironmentVariable("OBLEZA_ACCOUNT");
            return string.IsNullOrWhiteSpace(userName) ? "local@localhost" : userName.Trim();
        }
    }
}
