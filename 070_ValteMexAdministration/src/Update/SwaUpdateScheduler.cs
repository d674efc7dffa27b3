/*
 * Registers the daily SWA update check with a Quartz scheduler. When the AutoUpdate option is on,
 * Schedule reads the check time from settings and creates the job and a daily trigger at that hour
 * and minute. It then stores the update checker in the scheduler context under the key that
 * SwaUpdateCheckerJob reads, and schedules the job. Any failure while scheduling is logged and not
 * rethrown.
 */
using System;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.SystemInfoCollector;
using ValteMex.Administration.Utils.Scheduling;
using Quartz;

namespace ValteMex.Administration.Update
{
    public interface ISwaUpdateScheduler
    {
        void Schedule(IScheduler scheduler);
    }

    public class SwaUpdateScheduler : ISwaUpdateScheduler
    {
        /// <summary>
        /// These fixed names identify the job and trigger in the scheduler and appear in the log
        /// messages.
        /// </summary>
        private const string SwaJobName = "ServiceUpdateCheckJob";
        private const string SwaTriggerName = "ServiceUpdateCheckTrigger";

        private readonly IOrionSettingsProvider orionSettingsProvider;
        private readonly ILogger log;
        private readonly IOptions options;
        private readonly IQuartz quartz;
        private readonly ISwaUpdateChecker swaUpdateChecker;

        public SwaUpdateScheduler(
            ISwaUpdateChecker swaUpdateChecker,
            IOrionSettingsProvider orionSettingsProvider,
            ILoggerFactory loggerFactory,
            IOptions options,
            IQuartz quartz)
        {
            Require.NotNull(swaUpdateChecker, nameof(swaUpdateChecker));
            Require.NotNull(orionSettingsProvider, nameof(orionSettingsProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(options, nameof(options));
            Require.NotNull(quartz, nameof(quartz));

            this.swaUpdateChecker = swaUpdateChecker;
            this.orionSettingsProvider = orionSettingsProvider;
            this.options = options;
            this.quartz = quartz;
            this.log = loggerFactory.Create(this);
        }

        public void Schedule(IScheduler scheduler)
        {
            if (!options.AutoUpdate)
            {
                log.Info("Skipping scheduling ServiceUpdateCheckJob because of AutoUpdate option is false.");
                return;
            }

            try
            {
                log.Debug("AutoUpdate option on true, scheduling ServiceUpdateCheckJob");
                TimeSpan startTime = GetStartTime();
                IJobDetail swaJob = quartz.CreateJob<SwaUpdateCheckerJob>(SwaJobName);
                // Only the Hours and Minutes components of the configured TimeSpan are used, e.g.
                // 02:30:45 fires at 2:30, and seconds or whole days are ignored.
                ITrigger swaTrigger = quartz.CreateAndStartDailyTrigger(SwaTriggerName, startTime.Hours, startTime.Minutes);
                // The checker must be in the context before the job can fire; the key has to match
                // the one SwaUpdateCheckerJob reads, otherwise the job finds nothing and does
                // nothing.
                scheduler.Context.Put(typeof(ISwaUpdateChecker).FullName, swaUpdateChecker);
                scheduler.ScheduleJob(swaJob, swaTrigger);
                log.Info($"{SwaJobName} is scheduled, next fire time is: {swaTrigger.GetNextFireTimeUtc()} UTC");
            }
            catch (Exception ex)
            {
                log.Error("Error when creating ServiceUpdateCheckJob job", ex);
            }
        }

        private TimeSpan GetStartTime()
        {
            // An exception from this settings read is caught by the try block in Schedule.
            var startTime = orionSettingsProvider.GetSwaAutoUpdateCheckTime();
            log.Info($"Time for scheduling {SwaJobName} job is set to: {startTime} from Orion settings");
            return startTime;
        }
    }
}
