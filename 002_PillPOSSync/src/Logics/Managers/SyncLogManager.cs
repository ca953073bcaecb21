namespace Pill.POS.Sync.Logics.Managers
{
    /// <summary>
    /// The sync log, written through NLog (NLog.config) to the logs folder beside the program.
    /// </summary>
    public static class SyncLogManager
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger("Sync");

        public static void Info(string message) => Logger.Info(message);

        public static void Error(string message) => Logger.Error(message);
    }
}
