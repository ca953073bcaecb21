namespace Pill.POS.Sync.Logics.Services.DBCorrection
{
    public static class DBCorrectionSqlQuery
    {
        public const string DocumentSavedtoPosDbCommand = "";
        public const string SetOldPaidDocumentstoZeroCommand = "";
    }
}
