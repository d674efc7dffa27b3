/*
 * Job that calls DeleteOld on the manager's data access. It does nothing when the scheduler
 * context holds no manager, and on failure it logs the exception and sets it as the job result.
 */
using Quartz;

namespace ValteMex.Administration.ActiveDiagnosticsService.Jobs
{
    public class CleanDbJob : BaseJob
    {
        public override void Execute(IJobExecutionContext context)
        {
            var manager = GetManager(context);
            if (manager != null)
            {
                try
                {
                    manager.DataAccess.DeleteOld();
                    manager.Log.Debug($"Execute: old records deleted");
                }
                catch (System.Exception ex)
                {
                    manager.Log.Error($"Execute: {ex}");
                    context.Result = ex;
                }
            }
        }
    }
}
