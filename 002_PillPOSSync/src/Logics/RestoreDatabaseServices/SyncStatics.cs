/*
 * Names of the restore services, and the GET paths they read from the head office starting at a
 * row version.
 */
namespace Pill.POS.Sync.Logics.RestoreDatabaseServices
{
    /// <summary>
    /// Each value is the same text as its constant name.
    /// </summary>
    public static class SyncStatics
    {
        public const string ProductScoreService = "ProductScoreService";
        public const string ProductPricingService = "ProductPricingService";
        public const string ProductPriceSalesService = "ProductPriceSalesService";
        public const string DocumentShiftOFDService = "DocumentShiftOFDService";
    }

    /// <summary>
    /// Restore GET paths; {0} is the local maximum row version.
    /// </summary>
    public static class EndPoints
    {
        /// <summary>
        /// Every path takes one placeholder filled with string.Format. With 0, a till whose table
        /// is empty asks for rows from the start.
        /// </summary>
        public const string ProductScore = "ProductScores/GetSinceRowVersion?sinceRowVersionNumber={0}";
        public const string ProductPricing = "ProductPricings/GetSinceRowVersion?sinceRowVersionNumber={0}";
        public const string ProductPriceSales = "ProductPriceSales/GetSinceRowVersion?sinceRowVersionNumber={0}";
        public const string DocumentShiftOFD = "DocumentShiftOFDs/GetSinceRowVersion?sinceRowVersionNumber={0}";
    }
}
