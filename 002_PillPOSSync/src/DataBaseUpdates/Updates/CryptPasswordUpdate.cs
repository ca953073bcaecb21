/*
 * Encrypts the stored Acceptor password in HardwareDevices and changes the Password column from
 * nvarchar to varchar(200). The column's data type records whether this has already happened.
 * ShouldUpdate returns true as long as no varchar Password column exists, and returns false if its
 * query throws. DoUpdate checks for the nvarchar type itself, so calling it again after the column
 * change does nothing.
 */
using System.Data.SqlClient;
using Dapper;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;

namespace Pill.POS.Sync.DataBaseUpdates.Updates
{
    internal class CryptPasswordUpdate : IDataBaseUpdateJob
    {
        public void DoUpdate()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                var isPlainText = connection.QueryFirstOrDefault<bool>("SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END FROM [INFORMATION_SCHEMA].[COLUMNS] WHERE TABLE_NAME = 'HardwareDevices' AND COLUMN_NAME = 'Password' AND DATA_TYPE = 'nvarchar'");
                if (!isPlainText) return;
                // TOP 1 has no ORDER BY, so this takes whichever non-null Acceptor password the
                // server returns first.
                var plainPassword = connection.QueryFirstOrDefault<string>("SELECT TOP 1 Password FROM HardwareDevices WHERE Password IS NOT NULL AND DeviceType = 'Acceptor'");
                // If there is no Acceptor password, or it is only whitespace, the method returns
                // before the ALTER. The column then stays nvarchar and ShouldUpdate keeps
                // returning true.
                if (string.IsNullOrWhiteSpace(plainPassword)) return;
                var encryptedPassword = Crypt.EncryptString(plainPassword);
                // Only the Acceptor rows holding this password receive the encrypted value; other
                // devices keep their own passwords.
                connection.Execute(@"update HardwareDevices set Password = @flatPassword where DeviceType = 'Acceptor' and Password = @plainPassword", new
                {
                    plainPassword = plainPassword,
                    flatPassword = encryptedPassword
                });
                // A varchar column marks the password as encrypted, so ShouldUpdate is false from now on.
                connection.Execute("ALTER TABLE HardwareDevices ALTER COLUMN Password varchar(200)");
            }
        }

        public bool ShouldUpdate()
        {
            try
            {
                using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                {
                    // A missing table or column also makes the query return false, which is
                    // negated to true. Only a varchar Password column stops the job.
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
