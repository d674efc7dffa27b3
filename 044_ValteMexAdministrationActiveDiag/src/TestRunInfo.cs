using System;

namespace ValteMex.Administration.ActiveDiagnosticsService.Contract
{
    /// <summary>
    /// Serializable object representing a diagnostics test (one or more) to be executed on an agent
    /// </summary>
    [Serializable]
    public class TestRunInfo
    {
        /// <summary>
        /// Arguments defaults to null rather than an empty array, so consumers must handle a null
        /// Arguments when a test takes no parameters.
        /// </summary>
        public TestRunInfo(string testId, object[] arguments = null)
        {
            TestId = testId;
            Arguments = arguments;
        }

        /// <value>Obtains the test id from a constructor parameter</value>
        public string TestId { get; }

        /// <value>Obtains the test parameter(s) from a constructor parameter</value>
        public object[] Arguments { get; }
    }

    /// <summary>
    /// Possible scenarios of diagnostic - triggered by Topology or Orion Health diag test pages 
    /// </summary>
    public enum ExecutionScenario
    {
        /// <summary>
        /// Member order fixes the underlying values; reordering changes what serialized callers
        /// receive.
        /// </summary>
        OrionHealthPage,
        TopologyDiagnosticsPage
    }
}
