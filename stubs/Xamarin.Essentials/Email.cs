// Stand-in for Xamarin.Essentials Email: there is no mail app; each message composed is written to
// the log and kept in Composed (read by tests).
using System.Collections.Generic;
using System.Threading.Tasks;
using Serilog;

namespace Xamarin.Essentials
{
    public static class Email
    {
        public static readonly List<EmailMessage> Composed = new List<EmailMessage>();

        public static Task ComposeAsync(EmailMessage message)
        {
            Log.Information("Email: compose to {To}, subject {Subject}", message?.To, message?.Subject);
            lock (Composed)
            {
                Composed.Add(message);
            }
            return Task.CompletedTask;
        }
    }
}
