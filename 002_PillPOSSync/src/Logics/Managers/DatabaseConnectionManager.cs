using System.Configuration;

namespace Pill.POS.Sync.Logics.Managers
{
    /// <summary>
    /// The till database's connection string, from the PosDatabase entry of the program's config.
    /// </summary>
    public static class DatabaseConnectionManager
    {
        public static string GetConnectionString() => ConfigurationManager.ConnectionStrings["PosDatabase"].ConnectionString;
    }
}
