/*
 * An admin plugin that schedules WebsiteMaintenanceJob to run daily at the archive time read from
 * the database, but only for the Full and WebOnly package types. The constructor checks every
 * dependency and creates the scheduler up front, so Dispose can shut it down even if Start never
 * scheduled anything. Start calls Schedule and then starts the scheduler. Scheduling errors are
 * logged inside Schedule, so the scheduler still starts without a job.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.SystemInfoCollector;
using ValteMex.Administration.Utils.Scheduling;
using ValteMex.Logging;
using ValteMex.Administration.Host;
using System;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.Core.Common;
using Quartz;

namespace ValteMex.Administration.Orion.WebsiteMaintenance
{
    internal class WebsiteMaintenancePlugin : AdminPluginBase
    {
        private readonly IQuartz quartz;
        private readonly IScheduler scheduler;
        private readonly IOrionDbDataProvider orionDbDataProvider;
        private readonly ILogger log;
        private readonly IRegistrySettingsWrapper registrySettingsWrapper;

        public WebsiteMaintenancePlugin(Func<Type, ILogger> loggerFactory,
            IQuartz quartz,
            IOrionDbDataProvider orionDbDataProvider,
            IRegistrySettingsWrapper registrySettingsWrapper)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(quartz, nameof(quartz));
            Require.NotNull(orionDbDataProvider, nameof(orionDbDataProvider));
            Require.NotNull(registrySettingsWrapper, nameof(registrySettingsWrapper));

            this.quartz = quartz;
            // Created here rather than in Start, so the scheduler exists for Dispose whether or
            // not Start ran.
            scheduler = quartz.CreateDefaultScheduler();
            this.orionDbDataProvider = orionDbDataProvider;
            log = loggerFactory.Invoke(GetType());
            this.registrySettingsWrapper = registrySettingsWrapper;
        }

        public override void Start()
        {
            var packageType = registrySettingsWrapper.OrionPackageType();
            // For any other package type nothing is scheduled and the scheduler is never started.
            if (packageType == PackageType.Full || packageType == PackageType.WebOnly)
            {
                Schedule(scheduler);
                scheduler.Start();
            }
        }

        private void Schedule(IScheduler scheduler)
        {
            try
            {
                // Only Hours and Minutes of the returned time are used, so 02:15:40 fires daily at
                // 02:15.
                var dailyTime = orionDbDataProvider.GetArchiveTime();

                // A fresh GUID gives each job and trigger a unique name.
                var job = quartz.CreateJob<WebsiteMaintenanceJob>(Guid.NewGuid().ToString());
                var trigger = quartz.CreateAndStartDailyTrigger(Guid.NewGuid().ToString(), dailyTime.Hours, dailyTime.Minutes, false);
                scheduler.ScheduleJob(job, trigger);

                // The next fire time is shown in local time and prints empty when the trigger has
                // none.
                log.Info($"Website maintenance job is scheduled, next fire time is: {trigger.GetNextFireTimeUtc()?.ToLocalTime()}");
            }
            catch (Exception ex)
            {
                log.Error("Error when creating website maintenance job.", ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (scheduler != null && !scheduler.IsShutdown)
            {
                // Waiting for jobs can block while a maintenance run is active, for up to that
                // job's ten-minute timeout.
                scheduler.Shutdown(waitForJobsToComplete: true);
            }
        }
    }
}
