/*
 * Turns on console output for log4net. It reuses the first ConsoleAppender in the default
 * repository or builds a new one, limits it to Info events and registers it with
 * BasicConfigurator. Exceptions during lookup or configuration are logged as warnings and never
 * rethrown, so enabling console output cannot fail the caller.
 */
using System;
using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Filter;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Utils.Logger
{
    public class LogConfigurator : ILogConfigurator
    {
        private readonly ILogger logger;
        
        public LogConfigurator(ILoggerFactory loggerFactory)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.logger = loggerFactory.Create(this);
        }
                     
        public void EnableConsoleAppender()
        {
            try
            {
                var consoleAppender = GetOrCreateConsoleAppender();
                // A LevelRangeFilter whose minimum and maximum are both Info lets only Info events
                // through this appender, so Debug, Warn and Error events are not printed to the
                // console.
                consoleAppender.AddFilter(new LevelRangeFilter{LevelMin = log4net.Core.Level.Info, LevelMax = log4net.Core.Level.Info});

                log4net.Config.BasicConfigurator.Configure(consoleAppender);
                // ActivateOptions makes the appender apply its current settings; it runs after the
                // appender has been handed to BasicConfigurator.
                consoleAppender.ActivateOptions();
            }
            catch (Exception e)
            {
                logger.Warn("Error during log4net reconfiguration", e);
            }
        }

        private ConsoleAppender GetOrCreateConsoleAppender()
        {
            try
            {
                // If reading the repository throws, the warning is logged and a new appender is
                // built, the same as when no ConsoleAppender exists.
                var appender = log4net.LogManager.GetRepository().GetAppenders().OfType<ConsoleAppender>().FirstOrDefault();
                if (appender != null)
                {
                    return appender;
                }
            }
            catch (Exception e)
            {
                logger.Warn("Error while retrieving location of log appender", e);
            }
     
            // The new appender prints thread, level padded to five characters, logger name and
            // message; its Info threshold and the filter added by the caller keep it to Info
            // events.
            return new ConsoleAppender
            {
                Layout = new log4net.Layout.PatternLayout("[%thread] %-5level %logger - %message%newline"),
                Threshold = log4net.Core.Level.Info
            };
        }
    }
}
