namespace Pill.POS.Sync.Logics.Services.References
{
    public static class SyncConstant
    {
        /// <summary>
        /// Default number of records requested per API GET.
        /// </summary>
        public const int DefaultApiGetLimit = 1000;
    }
}
