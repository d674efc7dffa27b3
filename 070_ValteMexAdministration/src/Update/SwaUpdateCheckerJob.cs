/*
 * A Quartz job that looks up the update checker in the scheduler context by the ISwaUpdateChecker
 * full name and runs TryUpdate, doing nothing if no checker is stored there.
 */
using Quartz;

namespace ValteMex.Administration.Update
{
    public class SwaUpdateCheckerJob : IJob
    {
        public void Execute(IJobExecutionContext context)
        {
            var swaUpdateChecker = context.Scheduler.Context.Get(typeof(ISwaUpdateChecker).FullName) as ISwaUpdateChecker;
            swaUpdateChecker?.TryUpdate();
        }
    }
}
