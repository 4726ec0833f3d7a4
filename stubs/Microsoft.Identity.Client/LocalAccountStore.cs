// Stand-in for Microsoft.Identity.Client: the token cache. The signed-in user name is kept in
// <ApplicationData>/Microsoft.Identity.Client/account.txt, the folder being looked up at each call.
// The token is "local." + base64(user name); the Microsoft.Graph stand-in reads the name back.
using System;
using System.IO;
using System.Text;

namespace Microsoft.Identity.Client
{
    /// <summary>
    /// Keeps one signed-in user name in a file: Read gives null when the file is missing or only
    /// whitespace, Write creates the folder first, and Clear deletes the file if present.
    /// </summary>
    internal static class LocalAccountStore
    {
        private const string DefaultUserName = "local@localhost";

        private static string AccountFilePath()
        {
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData,
                Environment.SpecialFolderOption.DoNotVerify);
            return Path.Combine(appData, "Microsoft.Identity.Client", "account.txt");
        }

        internal static string LocalUserName()
        {
            var userName = Environment.GetEnvironmentVariable("OBLEZA_ACCOUNT");
            return string.IsNullOrWhiteSpace(userName) ? DefaultUserName : userName.Trim();
        }

        internal static string Read()
        {
            var path = AccountFilePath();
            if (!File.Exists(path))
            {
                return null;
            }
            var userName = File.ReadAllText(path).Trim();
            return userName.Length == 0 ? null : userName;
        }

        internal static void Write(string userName)
        {
            var path = AccountFilePath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, userName);
        }

        internal static void Clear()
        {
            var path = AccountFilePath();
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        internal static string TokenFor(string userName)
        {
            return "local." + Convert.ToBase64String(Encoding.UTF8.GetBytes(userName));
        }
    }
}
