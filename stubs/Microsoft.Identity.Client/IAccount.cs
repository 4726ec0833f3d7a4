// Stand-in for Microsoft.Identity.Client: a cached account.
namespace Microsoft.Identity.Client
{
    /// <summary>
    /// Only the user name exists.
    /// </summary>
    public interface IAccount
    {
        string Username { get; }
    }

    internal class LocalAccount : IAccount
    {
        internal LocalAccount(string username)
        {
            Username = username;
        }

        public string Username { get; }
    }
}
