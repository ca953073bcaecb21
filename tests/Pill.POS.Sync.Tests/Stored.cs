using Pill.POS.Sync.Logics.Managers;
using System.Data.SqlClient;
using System.IO;
using System.Linq;

namespace Pill.POS.Sync.Tests
{
    /// <summary>
    /// What the stand-ins hold: the till database, and the bodies the head office stand-in stored per POST path.
    /// </summary>
    internal static class Stored
    {
        public static SqlConnection Database() => new SqlConnection(DatabaseConnectionManager.GetConnectionString());

        public static string[] Bodies(StandIns standIns, string path)
        {
            var folder = Path.Combine(standIns.Store, "headoffice", path.Replace('/', '_'));
            return Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f).Select(File.ReadAllText).ToArray() : new string[0];
        }
    }
}
