/*
 * Abstracts getting the log4net repository and setting a log level.
 */
using log4net.Core;
using log4net.Repository;

namespace ValteMex.Administration.Utils.Wrappers
{
    public interface ILogManagerWrapper
    {
        ILoggerRepository GetRepository();
        void SetLogLevel(Level logLevel);
    }
}
