/*
 * Schedules the temp-cleaner run once a day through Quartz. Schedule reads the time of day from
 * the Orion settings, builds a job and a daily trigger, and stores the ITempCleaner instance in
 * the scheduler context under the interface's full type name. Quartz creates TempCleanerJob when
 * the trigger fires, and the job reads the cleaner back from that context and calls TryClean. The
 * Put therefore has to happen before the job first runs.
 */
using System;
using Quartz;
using Quartz.Util;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.SystemInfoCollector;
using ValteMex.Administration.Utils.Scheduling;

namespace ValteMex.Administration.Utils
{
    public class TempCleanerJob : IJob
    {
        public void Execute(IJobExecutionContext context)
        {
            // A missing or wrongly typed context entry becomes null through as, and the run is
            // then skipped without an error.
            var cleaner = context.Scheduler.Context.Get(typeof(ITempCleaner).FullName) as ITempCleaner;
            cleaner?.TryClean();
        }
    }

    public class TempCleanerScheduler : ITempCleanerScheduler
    {
        private const string TempCleanerJobName = "ServiceTempCleanerJob";
        private const string TempCleanerTriggerName = "ServiceTempCleanerTrigger";

        private readonly ITempCleaner tempCleaner;
        private readonly IOrionSettingsProvider orionSettingsProvider;
        private readonly IQuartz quartz;
        private readonly ILogger log;

        public TempCleanerScheduler(Func<Type, ILogger> loggerFactory, IQuartz quartz, ITempCleaner tempCleaner, IOrionSettingsProvider orionSettingsProvider)
        {
            Require.NotNull(tempCleaner, nameof(tempCleaner));
            Require.NotNull(orionSettingsProvider, nameof(orionSettingsProvider));
            Require.NotNull(quartz, nameof(quartz));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.tempCleaner = tempCleaner;
            this.orionSettingsProvider = orionSettingsProvider;
            this.quartz = quartz;
            this.log = loggerFactory(GetType());
        }

        public void Schedule(IScheduler scheduler)
        {
            try
            {
                var startTime = this.GetStartTime();
                IJobDetail job = this.quartz.CreateJob<TempCleanerJob>(TempCleanerJobName);
                // Only the Hours and Minutes parts are used. For example, 02:30:45 fires at 02:30,
                // and the days part of a value such as 1.02:30 is dropped.
                ITrigger trigger = this.quartz.CreateAndStartDailyTrigger(TempCleanerTriggerName, startTime.Hours, startTime.Minutes);

                // Putting the cleaner in the context replaces any entry already stored under the
                // same key.
                scheduler.Context.Put(typeof(ITempCleaner).FullName, this.tempCleaner);
                scheduler.ScheduleJob(job, trigger);

                var nextFireTimeUtc = trigger.GetNextFireTimeUtc();

                this.log.Info($"{TempCleanerJobName} is scheduled, next fire time is: {nextFireTimeUtc} UTC");
            }
            catch (Exception ex)
            {
                // Any failure, including one from the settings or from scheduling, is logged and
                // swallowed, so Schedule returns normally even when nothing was scheduled.
                this.log.Error("Error when creating ServiceTempCleanerJob job", ex);
            }
        }

        private TimeSpan GetStartTime()
        {
            var startTime = this.orionSettingsProvider.GetTempCleanTimeUtc();
            this.log.Info($"Scheduled time for {TempCleanerJobName} job set to: {startTime} from Orion settings");

            return startTime;
        }
    }
}
