/*
 * Watches the high-availability registry state on a dedicated foreground thread at below-normal
 * priority, asking the checker every 10 seconds to refresh the server role when the core
 * configuration exists. Register starts the thread only when a run type is present. Dispose stops
 * it by setting the isStopping and isStopped flags shared with the worker and aborting the thread.
 */
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using System;
using System.Threading;

namespace ValteMex.Administration.DataProviders
{
    public sealed class ServerStandbyStatusWatcher : IServerStandbyStatusWatcher, IDisposable
    {
        private readonly IHaRegistryValueChecker haRegistryValueChecker;
        private readonly ILogger logger;
        private readonly TimeSpan sleepInterval;
        private Thread worker;
        /// <summary>
        /// Set by Dispose to make the worker leave after its current sleep.
        /// </summary>
        private bool isStopping = false;
        /// <summary>
        /// Ends the worker's loop; it is set by Dispose and by the worker itself when it exits.
        /// </summary>
        private bool isStopped = false;

        public ServerStandbyStatusWatcher(IHaRegistryValueChecker haRegistryValueChecker, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(haRegistryValueChecker, nameof(haRegistryValueChecker));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.haRegistryValueChecker = haRegistryValueChecker;
            logger = loggerFactory(GetType());
            sleepInterval = new TimeSpan(0, 0, 10);
        }

        /// <summary>
        /// The loop body sets isStopped itself, so it runs at most once, and worker is aborted only
        /// when Register has created one.
        /// </summary>
        public void Dispose()
        {
            isStopping = true;
            while (!isStopped)
            {
                if (worker != null)
                {
                    worker.Abort();
                }

                isStopped = true;
                logger.Info("Aborting registry watcher");
            }
        }

        public void Register()
        {
            try
            {
                // A new thread is created when none exists or the last one has ended; it is
                // started only when the checker reports a run type.
                if (worker == null || !worker.IsAlive)
                {
                    worker = new Thread(RegistryValueChecking) { IsBackground = false, Priority = ThreadPriority.BelowNormal };
                    if (haRegistryValueChecker.CheckIfRunTypeExist())
                    {
                        worker.Start();
                    }
                    else
                    {
                        logger.Info("Could not register standby status watcher. It seems that HighAvailability is not configured.");
                    }
                }
                else
                {
                    logger.Warn("ServerStandbyStatusWatcher already running");
                }
            }
            catch (Exception)
            {
                logger.Info("Could not start registry value checking thread.");
            }
        }

        private void RegistryValueChecking()
        {
            logger.Debug("Start monitoring HighAvailability registry value");

            while (!isStopped)
            {
                try
                {
                    if (haRegistryValueChecker.CheckIfCoreConfigurationExists())
                    {
                        haRegistryValueChecker.RefreshServerRoleIfHaRegistryChanged();
                    }
                }
                catch (Exception ex)
                {
                    // A failed pass is logged, and the next pass runs after the usual sleep.
                    logger.Warn("Registry value checking pass failed: " + ex.Message);
                }

                // Because the sleep comes before the isStopping check, a stop request without an
                // abort can take up to the full 10 seconds to end the loop.
                Thread.Sleep(sleepInterval);

                if (isStopping)
                {
                    break;
                }
            }

            isStopped = true;
        }
    }
}
