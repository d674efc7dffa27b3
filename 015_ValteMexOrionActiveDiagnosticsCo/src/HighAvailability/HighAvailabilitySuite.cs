/*
 * Runs one check that fails when high availability is installed on this machine and PoolDal
 * reports an enabled pool. The resolution text of that failure is formatted with the primary
 * website address taken from the same PoolDal. Every other case gives a Success result with no
 * explanation.
 */
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;

namespace ValteMex.Orion.ActiveDiagnostics.Core.HighAvailability
{
    [DiagnosticSuite(typeof(Resources), "LIBCODE_PS0_112")]
    public class HighAvailabilitySuite : DiagnosticSuite
    {
        // Verify whether an enabled pool exists when high availability is installed on this machine
        [Diagnostic(typeof(Resources), "LIBCODE_PS0_113", ExecutionOptions = SuiteExecutionScenarioOptions.None | SuiteExecutionScenarioOptions.Upgrade |
                                                                        SuiteExecutionScenarioOptions.Unmanage | SuiteExecutionScenarioOptions.UnmanageDelete,
                                                                        PreflightRole = PreflightSuiteRole.RestartAppServer,
                                                                        DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection")]
        public IDiagnosticResult CheckIfExistEnabledPool()
        {
            var poolDal = new PoolDal();
            // The registry check comes first, so && skips the pool query when RunType is missing,
            // empty or "NoHA".
            if (HighAvailabilityHelper.IsHaInstalledOnMachine() && poolDal.IsAnyEnabledPool())
            {
                // Fetched only on the failure path, where string.Format inserts it into the
                // resolution resource text.
                string websiteAddress = poolDal.GetPrimaryWebSiteAddress();
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Failure,
                    Explanation = Resources.LIBCODE_PS0_114,
                    Resolution = string.Format(Resources.LIBCODE_PS0_115, websiteAddress)
                };
            }

            return new DiagnosticResult { CurrentStatus = DiagnosticStatus.Success };
        }
    }
}
