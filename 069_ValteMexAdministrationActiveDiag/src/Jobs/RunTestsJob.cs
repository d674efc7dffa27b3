/*
 * Daily job that calls RunAll on the OrionHealthPage proxy obtained from the manager's
 * ProxyProvider. Any exception from that call is logged and stored as the job result.
 */
using ValteMex.Administration.ActiveDiagnosticsService.Contract;
using Quartz;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.ActiveDiagnosticsService.Jobs
{
    public class RunTestsJob : BaseJob
    {
        public override void Execute(IJobExecutionContext context)
        {
            var manager = GetManager(context);
            // These checks sit outside the try, so an exception from either data-access flag
            // reaches Quartz instead of being logged here.
            if (manager == null || !manager.DataAccess.IsDailyMaintenanceDiagnosticsEnabled || manager.DataAccess.IsStandBy)
            {
                return;
            }
            try
            {
                // The proxy is requested on each run, so ProxyProvider can replace one that has
                // stopped reporting IsValid.
                manager.ProxyProvider.GetProxyForScenario(ExecutionScenario.OrionHealthPage).RunAll();

                manager.Log.Debug($"Execute: all tests passed");
            }
            catch (System.Exception ex)
            {
                manager.Log.Error($"Execute: {ex}");
                context.Result = ex;
            }
        }
    }
}
