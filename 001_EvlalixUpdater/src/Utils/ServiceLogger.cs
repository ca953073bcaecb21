/*
 * Passes every logging call through to the ILogger it was built with. It adds one thing: turning
 * an exception into a FaultException for a WCF reply after logging it.
 */
namespace Evlalix.Updater.Utils
{
    using System;
    using System.ServiceModel;

    public class ServiceLogger : IServiceLogger
    {
        /// <summary>
        /// Not null-checked; a null logger only fails at the first call.
        /// </summary>
        private readonly ILogger logger;

        public ServiceLogger(ILogger logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// The full exception goes to the log, but the FaultException carries only its Message, so
        /// the caller never sees the stack trace or inner exceptions.
        /// </summary>
        public FaultException LogAndReturnFaultException(Exception exception)
        {
            logger.LogException(exception);
            return new FaultException(exception.Message);
        }

        public void LogException(Exception exception) => logger.LogException(exception);

        public Exception LogAndReturnException(Exception exception) => logger.LogAndReturnException(exception);

        public void LogError(string message) => logger.LogError(message);

        public void LogWarning(string message) => logger.LogWarning(message);

        public void LogInfo(string message) => logger.LogInfo(message);

        public void LogInfoFormat(string format, params object[] args) => logger.LogInfoFormat(format, args);
    }
}
