/*
 * Plugin that owns its own Quartz scheduler, created from IQuartz when the plugin is constructed.
 * Start lets the environmental overview scheduler register its job on that scheduler and only then
 * starts it. Dispose shuts the scheduler down and waits for running jobs to finish.
 */
using Quartz;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Scheduling;

namespace ValteMex.Administration
{
    internal sealed class EnvironmentalOverviewSchedulerPlugin : AdminPluginBase
    {
        private readonly IEnvironmentalOverviewScheduler environmentalOverviewScheduler;
        private readonly IScheduler scheduler;

        public EnvironmentalOverviewSchedulerPlugin(IEnvironmentalOverviewScheduler environmentalOverviewScheduler, 
            IQuartz quartz)
        {
            Require.NotNull(environmentalOverviewScheduler, nameof(environmentalOverviewScheduler));
            Require.NotNull(quartz, nameof(quartz));

            this.environmentalOverviewScheduler = environmentalOverviewScheduler;
            // The scheduler exists from construction, so Dispose has one to shut down even if
            // Start never ran.
            this.scheduler = quartz.CreateDefaultScheduler();
        }

        public override void Start()
        {
            this.environmentalOverviewScheduler.Schedule(this.scheduler);
            this.scheduler.Start();
        }

        protected override void Dispose(bool disposing)
        {
            // The IsShutdown check keeps a repeated Dispose from calling Shutdown a second time.
            if (this.scheduler != null && !this.scheduler.IsShutdown)
            {
                this.scheduler.Shutdown(true);
            }
        }
    }
}
