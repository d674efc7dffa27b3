/*
 * Builds Quartz.NET objects: a job of type T with an identity, a daily cron trigger at a given
 * hour and minute that starts immediately, and a scheduler from the standard factory.
 */
using System;
using Quartz;
using Quartz.Impl;

namespace ValteMex.Administration.Utils.Scheduling
{
    public class QuartzWrapper : IQuartz
    {
        public IJobDetail CreateJob<T>(string jobIdentity) where T : IJob
        {
            return JobBuilder.Create<T>()
                .WithIdentity(jobIdentity)
                .Build();
        }

        /// <summary>
        /// This overload fixes utc to true, so for example hour 2 and minute 30 fires at 02:30 UTC
        /// each day.
        /// </summary>
        public ITrigger CreateAndStartDailyTrigger(string triggerIdentity, int hour, int minute)
        {
            return this.CreateAndStartDailyTrigger(triggerIdentity, hour, minute, true);
        }

        public ITrigger CreateAndStartDailyTrigger(string triggerIdentity, int hour, int minute, bool utc)
        {
            CronScheduleBuilder cronSchedule = CronScheduleBuilder.DailyAtHourAndMinute(hour, minute);
            if (utc)
            {
                // Without this time zone, the cron schedule uses Quartz's default zone, the
                // machine's local time.
                cronSchedule = cronSchedule.InTimeZone(TimeZoneInfo.Utc);
            }

            return TriggerBuilder.Create()
                .WithIdentity(triggerIdentity)
                .StartNow()
                .WithSchedule(cronSchedule)
                .Build();
        }

        public IScheduler CreateDefaultScheduler()
        {
            // The scheduler comes back unstarted; jobs run only after Start is called on it.
            return new StdSchedulerFactory().GetScheduler();
        }
    }
}
