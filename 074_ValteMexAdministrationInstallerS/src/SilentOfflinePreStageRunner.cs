/*
 * Prepares an offline environment from the command line and returns 0 on success or 1 on any
 * exception, which is logged rather than rethrown. Console log output is switched on before the
 * manager runs, so its progress is visible. The finally block waits for a key press in both
 * outcomes, so the call does not return until a key is pressed.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Logger;
using System;

namespace ValteMex.Administration.Installer.Silent
{
    public class SilentOfflinePreStageRunner : ISilentOfflinePreStageRunner
    {
        private readonly IOfflinePreStageManager offlinePreStageManager;
        private readonly ILogger logger;
        private ILogConfigurator logConfigurator;

        public SilentOfflinePreStageRunner(IOfflinePreStageManager offlinePreStageManager, ILoggerFactory loggerFactory, ILogConfigurator logConfigurator)
        {
            Require.NotNull(offlinePreStageManager, nameof(offlinePreStageManager));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(logConfigurator, nameof(logConfigurator));

            this.offlinePreStageManager = offlinePreStageManager;
            this.logConfigurator = logConfigurator;
            logger = loggerFactory.Create(this);

        }

        public int PreStage()
        {
            Console.WriteLine("Starting pre-stage for offline environment");
            
            try
            {
                // Because this call sits inside the try, a failure to enable the appender is also
                // logged and reported as exit code 1.
                logConfigurator.EnableConsoleAppender();
                offlinePreStageManager.PreStage();
                return 0;
            }
            catch (Exception ex)
            {
                logger.Error("Error occured during pre-staging offline environment", ex);
                return 1;
            }
            finally
            {
                Console.WriteLine("\nPress any key...");
                Console.ReadKey();
            }
        }
    }
}
