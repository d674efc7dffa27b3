using System;
using Quartz;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Scheduling;

namespace ValteMex.Administration.Utils
{
    /// <summary>
    /// Registers the environmental overview job on a given Quartz scheduler with a daily trigger at
    /// 03:20. It also stores the overview object in the scheduler context, where
    /// EnvironmentalOverviewJob looks it up under the same key. After scheduling it logs the
    /// trigger's next fire time. Any failure is logged and not rethrown, so the plugin still starts
    /// a scheduler without this job.
    /// </summary>
    public class EnvironmentalOverviewScheduler : IEnvironmentalOverviewScheduler
    {
        private const string EnvironmentalOverviewJobName = "ServiceEnvironmentalOverviewJob";
        private const string EnvironmentalOverviewTriggerName = "ServiceEnvironmentalOverviewTrigger";
        private readonly IEnvironmentalOverview environmentalOverview;
        private readonly IQuartz quartz;
        private readonly ILogger log;

        public EnvironmentalOverviewScheduler(Func<Type, ILogger> loggerFactory, IQuartz quartz, IEnvironmentalOverview environmentalOverview)
        {
            Require.NotNull(environmentalOverview, nameof(environmentalOverview));
            Require.NotNull(quartz, nameof(quartz));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.environmentalOverview = environmentalOverview;
            this.quartz = quartz;
            this.log = loggerFactory(this.GetType());
        }

        public void Schedule(IScheduler scheduler)
        {
            try
            {
                // Only the Hours and Minutes of this TimeSpan reach the trigger.
                var eodTime = new TimeSpan(3, 20, 0);
                IJobDetail job = this.quartz.CreateJob<EnvironmentalOverviewJob>(EnvironmentalOverviewJobName);
                ITrigger trigger = this.quartz.CreateAndStartDailyTrigger(EnvironmentalOverviewTriggerName, eodTime.Hours, eodTime.Minutes);
                // The key must match the one EnvironmentalOverviewJob reads,
                // typeof(IEnvironmentalOverview).FullName, or the job finds nothing and skips its
                // run.
                scheduler.Context.Put(typeof(IEnvironmentalOverview).FullName, this.environmentalOverview);
                scheduler.ScheduleJob(job, trigger);

                // GetNextFireTimeUtc returns null when the trigger will never fire, and the log
                // line then shows an empty time.
                DateTimeOffset? nextFireTime = trigger.GetNextFireTimeUtc();
                this.log.Info($"{EnvironmentalOverviewJobName} is scheduled, next fire time is: {nextFireTime} UTC");
            }
            catch (Exception e)
            {
                this.log.Error("Error when creating ServiceEnvironmentalOverviewJob job", e);
            }
        }
    }
}
