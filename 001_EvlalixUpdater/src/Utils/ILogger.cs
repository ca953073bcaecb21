/*
 * Logging contract for exceptions, errors, warnings and info; LogAndReturnException returns an
 * Exception, which UpdateClient throws after logging.
 */
namespace Evlalix.Updater.Utils
{
    using System;

    public interface ILogger
    {
        void LogException(Exception exception);

        Exception LogAndReturnException(Exception exception);

        void LogError(string message);

        void LogWarning(string message);

        void LogInfo(string message);

        void LogInfoFormat(string format, params object[] args);
    }
}
