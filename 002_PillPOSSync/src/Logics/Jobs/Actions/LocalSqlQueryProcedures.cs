namespace Pill.POS.Sync.Logics.Jobs.Actions
{
    public static class LocalSqlQueryProcedures
    {
        public const string CreateProcedures = "";
        public const string ExecuteProcedures = "";
    }
}
