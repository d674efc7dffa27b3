/*
 * Declares write operations on orchestrator data: assigning and unassigning a node's orchestrator,
 * marking unbound nodes for lazy inventory, upserting and deleting orchestrators, and upserting
 * credentials.
 */
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Orchestrators.Common.Enums;
using ValteMex.Orion.Orchestrators.Common.Models;

namespace ValteMex.Orion.Orchestrators.Common.DAL
{
    public interface IOrchestratorManagementDAL
    {
        void AssignOrchestrator(int nodeId, int orchestratorNodeId, string nodeDeviceId,
            bool skipNotificationPublishing = false);

        void MarkUnboundNodesForLazyInventory(OrchestratorType orchestratorType, params string[] nodesSysObjectPrefixes);

        void UnassignOrchestrator(int nodeId);

        void UpsertOrchestrator(Orchestrator orchestrator);

        void DeleteOrchestrator(int orchestratorNodeId);

        /// <summary>
        /// The credential type must derive from Credential, implement ICredentialMatch and have a
        /// parameterless constructor; existingCredential defaults to null.
        /// </summary>
        void UpsertCredential<TCredential>(TCredential credential, TCredential existingCredential = null)
            where TCredential : Credential, ICredentialMatch, new();
    }
}
