/*
 * Runs two stored correction commands in sequence against the configured database on one
 * connection.
 */
using Dapper;
using Pill.POS.Sync.Logics.Managers;
using System.Data.SqlClient;

namespace Pill.POS.Sync.Logics.Services.DBCorrection
{
    public class DBCorrection
    {
        public DBCorrection()
        {

        }
        public void Excute()
        {
            using (var conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // If this first command throws, the second one never runs.
                conn.Execute(DBCorrectionSqlQuery.DocumentSavedtoPosDbCommand);
                conn.Execute(DBCorrectionSqlQuery.SetOldPaidDocumentstoZeroCommand);
            }
        }
    }
}
