/*
 * Hosts the temp-cleaner schedule as an admin plugin. The constructor creates a default Quartz
 * scheduler, Start registers the daily job on it before starting it, and Dispose shuts the
 * scheduler down.
 */
using Quartz;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Scheduling;

namespace ValteMex.Administration.Utils
{
    internal sealed class TempCleanerSchedulerPlugin : AdminPluginBase
    {
        private readonly ITempCleanerScheduler tempCleanerScheduler;
        private readonly IScheduler scheduler;

        public TempCleanerSchedulerPlugin(ITempCleanerScheduler tempCleanerScheduler, IQuartz quartz)
        {
            Require.NotNull(tempCleanerScheduler, nameof(tempCleanerScheduler));
            Require.NotNull(quartz, nameof(quartz));

            this.tempCleanerScheduler = tempCleanerScheduler;
            this.scheduler = quartz.CreateDefaultScheduler();
        }

        public override void Start()
        {
            this.tempCleanerScheduler.Schedule(this.scheduler);
            this.scheduler.Start();
        }

        /// <summary>
        /// Shutdown(true) waits for running jobs to finish. The IsShutdown check stops a second
        /// Dispose from shutting down again, and the disposing flag is not consulted.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.scheduler != null && !this.scheduler.IsShutdown)
                this.scheduler.Shutdown(true);
        }
    }
}
