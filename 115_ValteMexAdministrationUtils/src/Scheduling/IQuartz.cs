/*
 * Abstracts Quartz setup: jobs created by type and identity, daily triggers at a given hour and
 * minute (optionally in UTC), and a default scheduler.
 */
using Quartz;

namespace ValteMex.Administration.Utils.Scheduling
{
    public interface IQuartz
    {
        IJobDetail CreateJob<T>(string jobIdentity) where T : IJob;
        ITrigger CreateAndStartDailyTrigger(string triggerIdentity, int hour, int minute);
        ITrigger CreateAndStartDailyTrigger(string triggerIdentity, int hour, int minute, bool utc);
        IScheduler CreateDefaultScheduler();
    }
}
