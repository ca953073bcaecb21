/*
 * Writes the updater's log as one timestamped line per entry. Every public method ends in Write,
 * which adds a local-time stamp and a level (ERROR, WARN or INFO), then appends under a lock.
 */
namespace Evlalix.Updater.Utils
{
    using System;
    using System.IO;

    /// <summary>
    /// Appends to Evlalix.Updater.log in the application folder; a failure to write is swallowed.
    /// </summary>
    public class FileLogger : ILogger
    {
        /// <summary>
        /// Static, so the lock covers every FileLogger in the process and two loggers never append
        /// to the file at once.
        /// </summary>
        private static readonly object Sync = new object();

        /// <summary>
        /// Built from BaseDirectory rather than the current directory, so the log lands in the same
        /// place whatever directory the process was started from.
        /// </summary>
        private readonly string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Evlalix.Updater.log");

        /// <summary>
        /// A null exception still writes a line, with the level and an empty message.
        /// </summary>
        public void LogException(Exception exception) => Write("ERROR", exception?.ToString());

        /// <summary>
        /// Returns the same instance it logged, so a caller can write throw
        /// logger.LogAndReturnException(ex) in one step.
        /// </summary>
        public Exception LogAndReturnException(Exception exception)
        {
            LogException(exception);
            return exception;
        }

        public void LogError(string message) => Write("ERROR", message);

        public void LogWarning(string message) => Write("WARN", message);

        public void LogInfo(string message) => Write("INFO", message);

        /// <summary>
        /// A format string whose placeholders do not match args throws in string.Format; that is
        /// swallowed here, so nothing is logged for that call.
        /// </summary>
        public void LogInfoFormat(string format, params object[] args)
        {
            try
            {
                LogInfo(string.Format(format, args));
            }
            catch
            {
            }
        }

        private void Write(string level, string message)
        {
            try
            {
                lock (Sync)
                {
                    // Example line: "<yyyy-MM-dd HH:mm:ss> WARN disk low". AppendAllText creates
                    // the file if it is not there yet.
                    File.AppendAllText(path, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {message}{Environment.NewLine}");
                }
            }
            catch
            {
            }
        }
    }
}
