// Stand-in for Microsoft.Graph: the signed-in user (/me), built from the account in the token.
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;

namespace Microsoft.Graph
{
    /// <summary>
    /// Every user field is derived from the account name taken from the token.
    /// </summary>
    public class User
    {
        public string DisplayName { get; set; }
        public string Mail { get; set; }
        public string UserPrincipalName { get; set; }
        public MailboxSettings MailboxSettings { get; set; }
    }

    public class MailboxSettings
    {
    }

    public class UserRequestBuilder
    {
        private readonly GraphServiceClient _client;

        internal UserRequestBuilder(GraphServiceClient client)
        {
            _client = client;
        }

        public UserRequest Request()
        {
            return new UserRequest(_client);
        }
    }

    public class UserRequest
    {
        private readonly GraphServiceClient _client;

        internal UserRequest(GraphServiceClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Ignored here; the library sends it as $select.
        /// </summary>
        public UserRequest Select(Expression<Func<User, object>> selectExpression)
        {
            return this;
        }

        public async Task<User> GetAsync()
        {
            var userName = await _client.AuthenticateAsync(HttpMethod.Get, "me");
            var at = userName.IndexOf('@');
            return new User
            {
                DisplayName = at > 0 ? userName.Substring(0, at) : userName,
                Mail = userName,
                UserPrincipalName = userName,
                MailboxSettings = new MailboxSettings()
            };
        }
    }
}
