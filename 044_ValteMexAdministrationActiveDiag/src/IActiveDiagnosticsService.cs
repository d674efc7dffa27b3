using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace ValteMex.Administration.ActiveDiagnosticsService.Contract
{
    /// <summary>
    /// WCF service which forwards diagnostic requests to agents and notifies target pages about running tests on agents
    /// </summary>
    [ServiceContract]
    public interface IActiveDiagnosticsService
    {
        /// <summary>
        /// Initate diagnostics tests of interest
        /// </summary>
        /// <param name="executionScenario">Execution diag scenario - triggered by Toplogy or Orion Health diag test pages</param>
        /// <param name="jobId">Unique id of diagnostics test job</param>
        /// <param name="runInfos">Information required by agents to run its respective diagnostic tests</param>
        [OperationContract]
        void Run(ExecutionScenario executionScenario, Guid jobId, TestRunInfo[] runInfos);

        /// <summary>
        /// List all tests from agents
        /// See <see cref="DiagnosticNode"/> for a more detailed description of diagnostics tree and its hierarchy
        /// </summary>
        /// <param name="executionScenario">Execution diag scenario - triggered by Toplogy or Orion Health diag test pages</param>
        [OperationContract]
        Task<Dictionary<string, DiagnosticNode>> List(ExecutionScenario executionScenario);

        /// <summary>
        /// List all running tests from agents
        /// </summary>
        /// <param name="executionScenario">Execution diag scenario - triggered by Toplogy or Orion Health diag test pages</param>
        [OperationContract]
        Task<Dictionary<Guid, List<string>>> ListRunning(ExecutionScenario executionScenario);
    }
}
