/*
 * Message with a logged-in flag and the account name as text.
 */
namespace Obleza.Contracts.Messages
{
    public class LoggedAccountMessage
    {
        public bool IsLoggedIn { get; set; }

        public string Account { get; set; }
    }
}
