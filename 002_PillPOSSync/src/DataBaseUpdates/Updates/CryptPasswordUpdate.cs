using System.Data.SqlClient;
using Dapper;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;

namespace Pill.POS.Sync.DataBaseUpdates.Updates
{
    /// <summary>
    /// Encrypts the Acceptor device password held in HardwareDevices.Password.
    /// </summary>
    internal class CryptPasswordUpdate : IDataBaseUpdateJob
    {
        public void DoUpdate()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Work happens only when Password is typed nvarchar. Any other type, or a missing
                // column, leaves the data untouched.
                var isEncrypted = connection.QueryFirstOrDefault<bool>("SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END FROM [INFORMATION_SCHEMA].[COLUMNS] WHERE TABLE_NAME = 'HardwareDevices' AND COLUMN_NAME = 'Password' AND DATA_TYPE = 'nvarchar'");
                if (!isEncrypted) return;
                // TOP 1 without ORDER BY picks an arbitrary non-null Acceptor password when there
                // are several.
                var plainPassword = connection.QueryFirstOrDefault<string>("SELECT TOP 1 Password FROM HardwareDevices WHERE Password IS NOT NULL AND DeviceType = 'Acceptor'");
                // An empty or whitespace value stops here, so Crypt.EncryptString never sees it.
                if (string.IsNullOrWhiteSpace(plainPassword)) return;
                var flatPassword = Crypt.EncryptString(plainPassword);
                // There is no WHERE clause, so every HardwareDevices row, of any device type,
                // receives this one encrypted value. plainPassword is passed along but not
                // referenced by the SQL.
                connection.Execute(@"update HardwareDevices set Password = @flatPassword", new
                {
                    plainPassword = plainPassword,
                    flatPassword = flatPassword
                });
            }
        }

        public bool ShouldUpdate()
        {
            try
            {
                using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                {
                    // This is true unless a varchar Password column exists, so an absent column
                    // also reports true. Errors report false.
                    return !connection.QueryFirstOrDefault<bool>("SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END FROM [INFORMATION_SCHEMA].[COLUMNS] WHERE TABLE_NAME = 'HardwareDevices' AND COLUMN_NAME = 'Password' AND DATA_TYPE = 'varchar'");
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
