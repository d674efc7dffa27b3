/*
 * Job that calls DeleteOldTopology on the manager's data access and returns early when the
 * scheduler context holds no manager. A failure is logged and set as the job result.
 */
using Quartz;

namespace ValteMex.Administration.ActiveDiagnosticsService.Jobs
{
    public class CleanTopologyDbJob : BaseJob
    {
        public override void Execute(IJobExecutionContext context)
        {
            var manager = GetManager(context);
            if (manager == null)
            {
                return;
            }
            try
            {
                manager.DataAccess.DeleteOldTopology();
                manager.Log.Debug($"Execute: old topology records deleted");
            }
            catch (System.Exception ex)
            {
                manager.Log.Error($"Execute: ", ex);
                context.Result = ex;
            }
        }
    }
}
