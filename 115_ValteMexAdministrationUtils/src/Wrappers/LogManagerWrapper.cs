/*
 * Forwards to log4net's static LogManager; SetLogLevel casts the default repository to Hierarchy
 * and sets the root level, which loggers without their own level inherit.
 */
namespace ValteMex.Administration.Utils.Wrappers
{
    using log4net;
    using log4net.Core;
    using log4net.Repository;
    using log4net.Repository.Hierarchy;

    public class LogManagerWrapper : ILogManagerWrapper
    {
        public ILoggerRepository GetRepository()
        {
            return LogManager.GetRepository();
        }

        public void SetLogLevel(Level logLevel)
        {
            ((Hierarchy)LogManager.GetRepository()).Root.Level = logLevel;
        }
    }
}
