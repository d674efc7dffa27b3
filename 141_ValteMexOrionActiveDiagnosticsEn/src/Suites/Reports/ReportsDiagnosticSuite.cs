/*
 * Runs two database-backed checks on report jobs. Each check creates a ReportsDal, fetches the
 * offending jobs and returns Failure with a grouped list of accounts and job names, or Success
 * when the list is empty. The data layer returns an empty array on a query error, so that case
 * also ends in Success. Both checks carry the same scenario options and priority, and both declare
 * a dependency on the database latency check.
 */
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ExecutionContext = ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using System.Linq;


namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Reports
{
    [DiagnosticSuite(typeof(Resources), "ReportsTestGroupName")]
    public class ReportsDiagnosticSuite : DiagnosticSuite
    {
        [Diagnostic(typeof(Resources), "ReportsJobNonExistentAccountsTestName",
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.OnLoginLocal | ExecutionContext.SuiteExecutionScenarioOptions.OnDemandLocal | ExecutionContext.SuiteExecutionScenarioOptions.OnLoginLocalScanForIssues,
            PreflightRole = ExecutionContext.PreflightSuiteRole.PreflightRelevant,
            Priority = 3,
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult CheckIfReportJobsExistForNonExistentAccounts()
        {
            var dal = new ReportsDal();
            var failedReportsJobs = dal.GetReportJobsWithNonExistentAccounts();



            // Jobs are grouped by account ID so each account appears once; for jobs A and B on
            // account 7 and job C on account 9, the resolution receives "7(A,B);9(C)".
            if (failedReportsJobs.Length > 0)
            {
                var nameAccountIdMaps = failedReportsJobs
                    .GroupBy(j => j.AccountId)
                    .Select(g => g.Key + "(" + string.Join(",", g.ToList().Select(g2 => g2.Name ?? "")) + ")");

                // The knowledge base ID is the same one that the expired-account check below uses.
                return new DiagnosticResult()
                {
                    CurrentStatus = DiagnosticStatus.Failure,
                    Resolution = string.Format(Resources.ReportsJobNonExistentAccountFailedResolution, string.Join(";", nameAccountIdMaps) ?? ""),
                    KnowledgeBaseId = "SF24418",
                    Explanation = Resources.ReportsJobNonExistentAccountFailedExplanation
                };
            }

            // Success carries only an explanation; no resolution or knowledge base ID is set.
            return new DiagnosticResult()
            {
                CurrentStatus = DiagnosticStatus.Success,
                Explanation = Resources.ReportsJobNonExistentAccountSuccessExplanation,                
            };
        }

        [Diagnostic(typeof(Resources), "ReportsJobExpiredAccountsTestName",
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.OnLoginLocal | ExecutionContext.SuiteExecutionScenarioOptions.OnDemandLocal | ExecutionContext.SuiteExecutionScenarioOptions.OnLoginLocalScanForIssues,
            PreflightRole = ExecutionContext.PreflightSuiteRole.PreflightRelevant,
            Priority = 3,
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult CheckIfReportJobsExistForExpiredAccounts()
        {
            var dal = new ReportsDal();
            var failedReportsJobs = dal.GetReportJobsWithExpiredAccounts();

            if (failedReportsJobs.Length > 0)                                                                    
            {
                // The enabled and expired flags are taken from the first job of each group. That
                // holds for the whole group, because the query computes the flags from the shared
                // Accounts row. Account 7 with jobs A and B gives "7- enabled (False) expired
                // (True) (A,B)".
                var nameAccountIdMaps = failedReportsJobs
                    .GroupBy(j => j.AccountId)
                    .Select(g => g.Key 
                        + "-" + $" enabled ({g.ToList().FirstOrDefault()?.AccountEnabled})"
                        + $" expired ({g.ToList().FirstOrDefault()?.AccountExpired})"
                        + " (" + string.Join(",",g.ToList().Select(j => j.Name ?? ""))+ ")");

                return new DiagnosticResult()
                {
                    CurrentStatus = DiagnosticStatus.Failure,
                    Resolution = string.Format(Resources.ReportsJobDisabledAccountFailedResolution, string.Join(";", nameAccountIdMaps) ?? ""),
                    KnowledgeBaseId = "SF24418",
                    Explanation = Resources.ReportsJobDisabledAccountFailedExplanation
                };
            }

            return new DiagnosticResult()
            {
                CurrentStatus = DiagnosticStatus.Success,
                Explanation = Resources.ReportsJobDisabledAccountSuccessExplanation,
            };
        }
    }
}
