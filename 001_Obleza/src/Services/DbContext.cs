using Obleza.Contracts;
using Obleza.Contracts.Enums;

namespace Obleza.Services
{
    /// <summary>
    /// The app's local database, opened on first use.
    /// </summary>
    public static class DbContext
    {
        public const string DbName = Constants.LocalDBName;

        public static DatabaseService GetDbContext(string dbName)
        {
            return new DatabaseService(dbName == Constants.TempDBName ? TargetDatabase.TempLocal : TargetDatabase.Local);
        }
    }
}
