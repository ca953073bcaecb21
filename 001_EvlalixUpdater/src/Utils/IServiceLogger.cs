/*
 * Extends ILogger with an operation that logs an exception and returns a WCF FaultException.
 */
namespace Evlalix.Updater.Utils
{
    using System;
    using System.ServiceModel;

    public interface IServiceLogger : ILogger
    {
        FaultException LogAndReturnFaultException(Exception exception);
    }
}
