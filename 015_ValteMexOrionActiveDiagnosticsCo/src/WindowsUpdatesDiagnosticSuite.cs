/*
 * One diagnostic asks the Windows Update Agent for updates that are not installed. It passes when
 * none are found; otherwise it warns with the count inserted into the message and adds a
 * resolution text. Exceptions from creating the searcher or from the search are not caught here.
 */
using ValteMex.Orion.ActiveDiagnostics.Common;
using System;
using WUApiLib;

namespace ValteMex.Orion.ActiveDiagnostics.Core
{
    using Strings;

    [DiagnosticSuite(typeof(Resources), "LIBCODE_YK0_13")]
    public class WindowsUpdatesDiagnosticSuite : DiagnosticSuite
    {
        [Diagnostic(typeof(Resources), "LIBCODE_YK0_14",
            Priority = 3,
            EstimatedDuration = 1200000,
            Timeout = 1200000,
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.AgentPollNow | ExecutionContext.SuiteExecutionScenarioOptions.Server | ExecutionContext.SuiteExecutionScenarioOptions.ServerApp)]
        public IDiagnosticResult CheckOslocale()
        {
            UpdateSession session = new UpdateSession();
            IUpdateSearcher searcher = session.CreateUpdateSearcher();
            // Setting Online to true makes the search query the update service instead of relying
            // only on locally cached update data.
            searcher.Online = true;

            // The criterion IsInstalled=0 selects only applicable updates that are not yet
            // installed.
            ISearchResult result = searcher.Search("IsInstalled=0");

            if (result.Updates.Count == 0)
            {
                return Success(Resources.LIBCODE_YK0_15);
            }

            DiagnosticResult diagnosticResult = Warning(
                string.Format(Resources.LIBCODE_YK0_16, result.Updates.Count));
            diagnosticResult.Resolution = Resources.WindowsUpdates_pendingResolution;
            return diagnosticResult;
        }

    }
}
