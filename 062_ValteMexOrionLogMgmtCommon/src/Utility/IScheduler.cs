/*
 * Begin and End start and stop the scheduler; tasks are added with an async flag and removed by
 * name.
 */
namespace ValteMex.Orion.LogMgmt.Common.Utility
{
    public interface IScheduler
    {
        void Begin();

        void End();

        void Add(ValteMex.Common.Utility.ScheduledTask task, bool runAsynchronously);

        void Remove(string taskName);
    }
}
