/*
 * Message with a single LoggedIn flag for the OneDrive sign-in state.
 */
namespace Obleza.Contracts.Messages
{
    public class OneDriveLoginMessage
    {
        public bool LoggedIn { get; set; }
    }
}
