/*
 * Sets PosUsers.UserName to nvarchar(30) when its current maximum length is not 30.
 */
using System.Data.SqlClient;
using Dapper;
using Pill.POS.Sync.Logics.Managers;

namespace Pill.POS.Sync.DataBaseUpdates.Updates
{
    internal class PosUserName30Update : IDataBaseUpdateJob
    {
        public void DoUpdate()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                connection.Execute(@"ALTER TABLE PosUsers ALTER COLUMN UserName nvarchar(30) ");
            }
        }

        public bool ShouldUpdate()
        {
            try
            {
                using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                {
                    // The nullable result separates three cases. Null means no such column exists
                    // in the current database, so no update runs. A 1 means the length is already
                    // 30. Only a 0 equals false and triggers the ALTER. A query error also returns
                    // false.
                    return connection.QueryFirstOrDefault<bool?>("select (CASE WHEN COLUMN_NAME = 'UserName' AND CHARACTER_MAXIMUM_LENGTH = 30 THEN 1 ELSE 0 END) from INFORMATION_SCHEMA.columns " +
                                                                 "where table_name = 'PosUsers' and column_name = 'UserName' and table_catalog = @database", new { database = connection.Database }) == false;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
