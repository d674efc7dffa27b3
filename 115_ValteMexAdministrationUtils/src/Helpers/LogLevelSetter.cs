/*
 * Sets the log4net level from a level name. It looks the name up in the repository's level map
 * through the log manager wrapper, applies the level it finds and logs the change at info level.
 * If no level is obtained, it logs an error and falls back to Debug.
 */
using ValteMex.Administration.Contract.Utils.Extensions;
using log4net.Core;
using ValteMex.Administration.Contract.Logger;
using ILogger = ValteMex.Administration.Contract.Logger.ILogger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Wrappers;

namespace ValteMex.Administration.Utils.Helpers
{
    public class LogLevelSetter : ILogLevelSetter
    {
        private readonly ILogManagerWrapper logManagerWrapper;
        private readonly ILogger logger;

        public LogLevelSetter(ILogManagerWrapper logManagerWrapper, ILogger logger)
        {
            Require.NotNull(logManagerWrapper, nameof(logManagerWrapper));
            Require.NotNull(logger, nameof(logger));

            this.logManagerWrapper = logManagerWrapper;
            this.logger = logger;
        }

        public void SetLogLevel(string logLevelOption)
        {
            // A null or empty option changes nothing and logs nothing.
            if (!logLevelOption.IsNullOrEmpty())
            {
                // The null-conditional gives null when GetRepository returns null, so the lookup
                // is skipped in that case.
                var level = this.logManagerWrapper.GetRepository()?.LevelMap[logLevelOption];
                // Any null level takes the else branch, which applies Debug.
                if (level != null)
                {
                    this.logManagerWrapper.SetLogLevel(level);
                    this.logger.Info($"Log level set to: {level.Name}");
                }
                else
                {
                    this.logger.Error("No logging repositories defined. Failed to specify log level, using default: Debug");
                    this.logManagerWrapper.SetLogLevel(Level.Debug);
                }
            }
        }
    }
}
