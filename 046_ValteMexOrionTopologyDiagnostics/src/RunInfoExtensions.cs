/*
 * Converts a RunInfo into a TestRunInfo, rejecting a null argument and passing the two node ids as
 * positional input data.
 */
using ValteMex.Administration.ActiveDiagnosticsService.Contract;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.TopologyDiagnostics.WebApi.Models;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi
{
    public static class RunInfoExtensions
    {
        public static TestRunInfo ToTestRunInfo(this RunInfo runInfo)
        {
            Require.NotNull(runInfo, nameof(runInfo));
            // The order is source first, then destination, which is the same order UpdateBroker
            // expects in a result's InputData.
            var inputData = new object[] {runInfo.SourceNodeId, runInfo.DestinationNodeId};
            var result = new TestRunInfo(runInfo.TestId, inputData);

            return result;
        }
    }
}
