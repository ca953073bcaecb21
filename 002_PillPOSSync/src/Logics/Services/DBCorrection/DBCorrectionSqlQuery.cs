/*
 * SQL run to correct till data: write-off success flags and old shift payments.
 */
namespace Pill.POS.Sync.Logics.Services.DBCorrection
{
    public static class DBCorrectionSqlQuery
    {
        /// <summary>
        /// Sets IsSuccess when the stored line count equals ItemsCount. For example, ItemsCount 3
        /// with 3 saved lines becomes 1, but with 2 lines it stays 0.
        /// </summary>
        public const string DocumentSavedtoPosDbCommand = "UPDATE DocumentWriteOff SET IsSuccess = 1 WHERE IsSuccess = 0 AND ItemsCount = (SELECT COUNT(*) FROM DocumentWriteOffLineItem WHERE DocumentWriteOffLineItem.DocumentWriteOffGuid = DocumentWriteOff.DocumentWriteOffGuid)";
        /// <summary>
        /// Clears PaidAmount on shifts dated before today; the date comes from the database server,
        /// not the till's clock.
        /// </summary>
        public const string SetOldPaidDocumentstoZeroCommand = "UPDATE DocumentShift SET PaidAmount = 0 WHERE PaidAmount <> 0 AND DocumentDate < CAST(GETDATE() AS date)";
    }
}
