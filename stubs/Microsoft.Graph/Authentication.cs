// Stand-in for Microsoft.Graph: the authentication provider that sets each request's token.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Microsoft.Graph
{
    /// <summary>
    /// Each request message goes to the supplied delegate, as in the library.
    /// </summary>
    public interface IAuthenticationProvider
    {
        Task AuthenticateRequestAsync(HttpRequestMessage request);
    }

    public class DelegateAuthenticationProvider : IAuthenticationProvider
    {
        private readonly Func<HttpRequestMessage, Task> _authenticateRequestAsync;

        public DelegateAuthenticationProvider(Func<HttpRequestMessage, Task> authenticateRequestAsync)
        {
            _authenticateRequestAsync = authenticateRequestAsync;
        }

        public Task AuthenticateRequestAsync(HttpRequestMessage request)
        {
            return _authenticateRequestAsync(request);
        }
    }
}
