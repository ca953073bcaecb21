/*
 * Holds the SQL for the local procedure hook.
 */
namespace Pill.POS.Sync.Logics.Jobs.Actions
{
    public static class LocalSqlQueryProcedures
    {
        /// <summary>
        /// Creates a stub procedure that only runs SET NOCOUNT ON when none exists and leaves an
        /// existing one alone, so ExecuteProcedures always has something to call.
        /// </summary>
        public const string CreateProcedures = "IF OBJECT_ID('dbo.ExecuteLocalProcedures') IS NULL EXEC('CREATE PROCEDURE dbo.ExecuteLocalProcedures AS SET NOCOUNT ON')";
        public const string ExecuteProcedures = "dbo.ExecuteLocalProcedures";
    }
}
