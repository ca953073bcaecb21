/*
 * Installs local stored procedures from a SQL script and then runs them, reporting any failure in
 * the returned SyncResult instead of throwing.
 */
namespace Pill.POS.Sync.Logics.Jobs.Actions
{
    using System;
    using Dapper;
    using Logics.Helpers;
    using Logics.Managers;
    using Logics.Managers.Models;
    using System.Data;
    using System.Data.SqlClient;

    public class ExecuteLocalProceduresJob
    {
        public static SyncResult TryExecute()
        {
            var logResult = new SyncResult();

            try
            {
                // Set before any database work, so a failed result still carries its service type.
                logResult.ServiceType = "1";

                // Creation runs first, so the procedure named by ExecuteProcedures exists when it
                // is called.
                CreateIfNotExists();

                InternalExecute();
            }

            catch (Exception exception)
            {
                logResult.IsSuccess = false;

                // If Message is null nothing is appended here, but the error is still logged
                // below.
                logResult.Message?.AppendLine("Ошибка выполнения процедур: " + ExceptionHelper.GetErrorMessage(exception));

                SyncLogManager.Error("Ошибка выполнения процедур: " + ExceptionHelper.GetErrorMessage(exception));
            }

            return logResult;
        }

        private static void CreateIfNotExists()
        {
            using var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString());

            connection.Open();

            // Query only sends the script; any rows it returns are discarded.
            connection.Query(LocalSqlQueryProcedures.CreateProcedures);
        }

        private static void InternalExecute()
        {
            using var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString());

            connection.Open();

            connection.Execute(LocalSqlQueryProcedures.ExecuteProcedures, commandType: CommandType.StoredProcedure);

            connection.Close();

            SyncLogManager.Info("Процедуры успешно выполнены!");
        }
    }
}
