/*
 * Declares read queries over orchestrators and their nodes. IsOrchestratorNode and
 * HasRateLimitReached are the checks the rate-limit event logger makes before it inserts an event.
 */
using System.Collections.Generic;
using ValteMex.Orion.Orchestrators.Common.Enums;
using ValteMex.Orion.Orchestrators.Common.Models;

namespace ValteMex.Orion.Orchestrators.Common.DAL
{
    public interface IOrchestratorDAL
    {
        IEnumerable<Orchestrator> GetOrchestrators();

        IEnumerable<Orchestrator> GetOrchestrators(params OrchestratorType[] orchestratorType);

        Orchestrator GetOrchestrator(int nodeId);

        bool IsOrchestratorNode(int nodeId);

        bool HasRateLimitReached(int nodeId);

        IEnumerable<string> GetOrchestratorNodesUniqueIds(int nodeId);

        NodeOrchestratorInfo GetNodeOrchestratorInfo(int nodeId);
    }
}
