namespace Pill.POS.Sync.Logics.Jobs
{
    public static class SyncConstants
    {
        /// <summary>Name of the connectionStrings entry that holds the sync interval in minutes.</summary>
        public const string SYNC_INTERVAL_KEY = "SyncInterval";
        public const string JOB_NAME = "MainSyncJob";
        public const string RESTORE_JOB_NAME = "RestoreSyncJob";
    }
}
