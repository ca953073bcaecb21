/*
 * Copies each CreditCards row's Pin value into its Secret column. ShouldUpdate checks that the
 * user table CreditCards has a Secret column. DoUpdate confirms that the table and its Pin column
 * exist before it runs the copy.
 */
using System.Data.SqlClient;
using Dapper;
using Pill.POS.Sync.Logics.Managers;

namespace Pill.POS.Sync.DataBaseUpdates.Updates
{
    internal class PinToSecretUpdate : IDataBaseUpdateJob
    {
        public void DoUpdate()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // When the CreditCards table is missing, the batch selects no row, so
                // QueryFirstOrDefault returns false and the copy is skipped.
                var hasPin = connection.QueryFirstOrDefault<bool>(@"IF ((SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'CreditCards') = 1) BEGIN IF ((SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'CreditCards' AND COLUMN_NAME = 'Pin') = 1) SELECT 1 AS a ELSE select 0 AS a END");
                if (!hasPin) return;
                connection.Execute(@"UPDATE a set a.Secret =a.Pin  from dbo.CreditCards a ");
            }
        }

        public bool ShouldUpdate()
        {
            try
            {
                using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                {
                    // This check is not changed by the copy, so ShouldUpdate stays true for as
                    // long as the Secret column exists.
                    return connection.QueryFirstOrDefault<bool>("SELECT CASE WHEN COUNT(name) > 0 THEN 1 ELSE 0 END AS Result FROM sys.columns WHERE name='Secret' AND object_id IN (SELECT object_id FROM sys.objects WHERE name='CreditCards' AND type ='U')");
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
