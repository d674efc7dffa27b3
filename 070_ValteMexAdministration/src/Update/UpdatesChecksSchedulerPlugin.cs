/*
 * A plugin that, on the main poller only, registers the SWA and product catalog update checks on
 * one Quartz scheduler and starts it. The scheduler is created in the constructor, so both
 * schedulers receive the same instance. Start adds the jobs before calling scheduler.Start, and
 * Dispose shuts the scheduler down, waiting for running jobs, unless it is already shut down.
 */
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Scheduling;
using Quartz;

namespace ValteMex.Administration.Update
{
    internal sealed class UpdatesChecksSchedulerPlugin : AdminPluginBase
    {
        private readonly ISwaUpdateScheduler swaUpdateScheduler;
        private readonly IProductCatalogUpdateScheduler productCatalogUpdateScheduler;
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly IScheduler scheduler;
        
        private readonly ILogger log;


        public UpdatesChecksSchedulerPlugin(
            ISwaUpdateScheduler swaUpdateScheduler,
            IProductCatalogUpdateScheduler productCatalogUpdateScheduler,
            IServerRoleProvider serverRoleProvider,
            ILoggerFactory loggerFactory,
            IQuartz quartz)
        {
            Require.NotNull(swaUpdateScheduler, nameof(swaUpdateScheduler));
            Require.NotNull(productCatalogUpdateScheduler, nameof(productCatalogUpdateScheduler));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(quartz, nameof(quartz));

            this.swaUpdateScheduler = swaUpdateScheduler;
            this.productCatalogUpdateScheduler = productCatalogUpdateScheduler;
            this.serverRoleProvider = serverRoleProvider;
            log = loggerFactory.Create(this);
            // Created even on servers where Start later skips scheduling, so Dispose always has a
            // scheduler to check.
            scheduler = quartz.CreateDefaultScheduler();
        }

        public override void Start()
        {
            // Any other server type returns before scheduling, leaving the scheduler created but
            // never started.
            if (serverRoleProvider.InstallationRole.ServerType != OrionServerType.MainPoller)
            {
                log.Info($"Skipping scheduling update jobs because current server is not Main Poller. Server type is: {serverRoleProvider.InstallationRole.ServerType}");
                return;
            }

            swaUpdateScheduler.Schedule(scheduler);
            productCatalogUpdateScheduler.Schedule(scheduler);
            // Started only after both schedulers have registered their jobs.
            scheduler.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (scheduler != null && scheduler.IsShutdown == false)
            {
                // waitForJobsToComplete makes disposal block until any running update check job
                // finishes.
                scheduler.Shutdown(waitForJobsToComplete: true);
            }
        }
    }
}
