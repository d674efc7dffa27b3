/*
 * Forwards each call unchanged to the shared Scheduler.Instance behind the IScheduler interface.
 */
namespace ValteMex.Orion.LogMgmt.Common.Utility
{
    using System.Threading;
    using ValteMex.Common.Utility;

    public class SchedulerWrapper : IScheduler
    {
        public void Add(ScheduledTask task, bool runAsynchronously)
        {
            Scheduler.Instance.Add(task, runAsynchronously);
        }

        public void Begin()
        {
            // Begin passes a new, unsignalled ManualResetEvent to which this wrapper keeps no
            // reference.
            Scheduler.Instance.Begin(new ManualResetEvent(false));
        }

        public void End()
        {
            Scheduler.Instance.End();
        }

        public void Remove(string taskName)
        {
            Scheduler.Instance.Remove(taskName);
        }
    }
}
