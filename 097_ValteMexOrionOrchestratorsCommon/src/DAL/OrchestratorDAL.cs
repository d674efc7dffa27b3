/*
 * Reads orchestrator records and node-to-orchestrator mappings from SQL tables through SqlHelper
 * text commands, always with NOLOCK reads, and attaches credentials fetched from the shared
 * credential manager. Every public orchestrator lookup goes through GetOrchestratorInternal, which
 * filters by node id and an optional list of types. The rate-limit check first maps a node to its
 * orchestrator, then reads that orchestrator's stored response time. Node info does the same
 * mapping and then loads the full orchestrator with a second query.
 */
namespace ValteMex.Orion.Orchestrators.Common.DAL
{
    using Orion.Core.SharedCredentials;
    using Orion.Core.SharedCredentials.Credentials;
    using Orion.Orchestrators.Common.Enums;
    using Orion.Orchestrators.Common.Models;
    using Orion.Common;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using ValteMex.Data.SQL;

    public class OrchestratorDAL : IOrchestratorDAL
    {
        readonly ISharedCredentialManager credentialManager;

        /// <summary>
        /// HasRateLimitReached compares the stored response time against this value; an exact match
        /// means the rate limit was reached.
        /// </summary>
        private static int UnknownResponseTime = -2;

        public OrchestratorDAL(ISharedCredentialManager credentialManager)
        {
            // A null manager is rejected here, so later credential lookups have a manager to call.
            this.credentialManager = credentialManager ?? throw new ArgumentNullException(nameof(credentialManager));
        }

        public IEnumerable<Orchestrator> GetOrchestrators() => this.GetOrchestratorInternal();

        public IEnumerable<Orchestrator> GetOrchestrators(params OrchestratorType[] type) =>
            this.GetOrchestratorInternal(orchestratorTypes: type);

        /// <summary>
        /// Passing 0 removes the node filter in the query, so this would return the first
        /// orchestrator of all, not null.
        /// </summary>
        public Orchestrator GetOrchestrator(int nodeId) => this.GetOrchestratorInternal(nodeId).FirstOrDefault();


        public bool IsOrchestratorNode(int nodeId)
        {
            const string cmdText = @"
SELECT 1
FROM [Orchestrators_Info] WITH(NOLOCK)
WHERE NodeId = @nodeID";

            using var cmd = SqlHelper.GetTextCommand(cmdText);

            cmd.Parameters.AddWithValue("@nodeID", nodeId);

            var res = SqlHelper.ExecuteScalar(cmd);
            // A missing row makes the scalar null, so any non-empty value means the node is listed
            // in Orchestrators_Info.
            return res != null && res != DBNull.Value && res.ToString().Length > 0;
        }

        /// <remarks>
        /// The query reads the response time of the orchestrator node from [NodesStatistics].
        /// If it holds the unknown response time, the rate limit was reached.
        /// </remarks>
        public bool HasRateLimitReached(int nodeId)
        {
            // Statistics are read for the orchestrator, not for the node itself, so a managed node
            // reports its orchestrator's rate limit.
            var orchestratorNodeId = this.GetOrchestratorNodeId(nodeId);

            const string cmdText = @"
SELECT [ResponseTime]
FROM [NodesStatistics] WITH(NOLOCK)
WHERE NodeID = @nodeID";

            using var cmd = SqlHelper.GetTextCommand(cmdText);

            cmd.Parameters.AddWithValue("@nodeID", orchestratorNodeId);

            var res = SqlHelper.ExecuteScalar(cmd);
            // A null result means there is no statistics row, and the method throws below; a row
            // with a NULL ResponseTime returns false instead.
            if (res != null)
            {
                if (res == DBNull.Value)
                {
                    return false;
                }

                // For example, a stored value of -2 gives true and 150 gives false, while a value
                // that cannot be parsed as an int falls through to the exception.
                if (int.TryParse(res.ToString(), out var retVal))
                {
                    return retVal == UnknownResponseTime;
                }
            }

            throw new ArgumentException("Could not determine whether rate limit was reached");
        }

        public NodeOrchestratorInfo GetNodeOrchestratorInfo(int nodeId)
        {
            const string cmdText = @"
SELECT
    [OrchestratorNodeID],
    [DeviceID]
FROM [Orchestrators_Nodes] WITH(NOLOCK)
WHERE NodeID = @nodeId";

            using var cmd = SqlHelper.GetTextCommand(cmdText);

            cmd.Parameters.AddWithValue("nodeId", nodeId);

            using var dt = SqlHelper.ExecuteDataTable(cmd);
            // Only the first mapping row is used, and a node with no mapping yields null. If the
            // mapped orchestrator is missing from the orchestrator query, an
            // InvalidOperationException is thrown instead of returning partial info.
            return dt
                .Rows.Cast<DataRow>()
                .Select(r => new NodeOrchestratorInfo
                {
                    NodeId = nodeId,
                    DeviceId = r["DeviceID"].ToString(),
                    Orchestrator = this.GetOrchestrator(Convert.ToInt32(r["OrchestratorNodeID"])) ??
                                   throw new InvalidOperationException(
                                       $"The orchestrator [NodeID: {r["OrchestratorNodeID"]}] does not exist.")
                })
                .FirstOrDefault();
        }

        private int GetOrchestratorNodeId(int nodeId)
        {
            // An orchestrator maps to itself, and an unmapped node falls back to its own id below,
            // so this never fails for an unknown node.
            if (this.IsOrchestratorNode(nodeId))
            {
                return nodeId;
            }

            const string cmdText = @"
SELECT [OrchestratorNodeID]
FROM [Orchestrators_Nodes] WITH(NOLOCK)
WHERE NodeID = @nodeId";

            using var cmd = SqlHelper.GetTextCommand(cmdText);

            cmd.Parameters.AddWithValue("nodeId", nodeId);

            var res = SqlHelper.ExecuteScalar(cmd);
            if (res != null && res != DBNull.Value && int.TryParse(res.ToString(), out var retVal))
            {
                return retVal;
            }

            return nodeId;
        }
        public IEnumerable<string> GetOrchestratorNodesUniqueIds(int nodeId)
        {
            const string cmdText = @"
SELECT [DeviceID]
FROM [Orchestrators_Nodes] WITH(NOLOCK)
WHERE OrchestratorNodeID = @nodeId";

            using var cmd = SqlHelper.GetTextCommand(cmdText);

            cmd.Parameters.AddWithValue("nodeId", nodeId);
            using var dt = SqlHelper.ExecuteDataTable(cmd);

            // Returns the DeviceID of every node mapped to the given orchestrator, or an empty
            // sequence if none are mapped.
            return dt
                .Rows.Cast<DataRow>()
                .Select(r => r["DeviceID"].ToString());
        }
        private IEnumerable<Orchestrator> GetOrchestratorInternal(int nodeId = 0, params OrchestratorType[] orchestratorTypes)
        {
            var queryString = @"
SELECT
    oi.[NodeID],
    oi.[EnableMetricsPolling],
    oi.[OrganizationID],
    oi.[Type],
    oi.[CredentialID],
    oi.[ApiKeyCredentialID],
    nd.[DNS]
FROM [Orchestrators_Info] oi WITH(NOLOCK)
JOIN [NodesData] nd WITH(NOLOCK) ON oi.NodeID = nd.NodeID
WHERE (@nodeId = 0 OR oi.NodeID = @nodeId)";

            var typesAreEmpty = true;

            // A null or empty type list adds no filter. Two types, for example, append " AND
            // (oi.Type IN (@orchestratorType0, @orchestratorType1))".
            if (orchestratorTypes != null && orchestratorTypes.Length > 0)
            {
                typesAreEmpty = false;
                var paramNames = new List<string>();
                for (var i = 0; i < orchestratorTypes.Length; i++)
                {
                    paramNames.Add($"@orchestratorType{i}");
                }

                var paramString = string.Join(", ", paramNames);

                queryString += $" AND (oi.Type IN ({paramString}))";
            }

            using var cmd = SqlHelper.GetTextCommand(queryString);

            cmd.Parameters.AddWithValue("nodeId", nodeId);
            if (!typesAreEmpty)
            {
                // Parameter names are rebuilt from the same index so each one matches its
                // placeholder, and each enum value is bound as its int.
                for (var i = 0; i < orchestratorTypes.Length; i++)
                {
                    cmd.Parameters.AddWithValue($"orchestratorType{i}", (int)orchestratorTypes[i]);
                }
            }

            using var dt = SqlHelper.ExecuteDataTable(cmd);
            // A NULL CredentialID or ApiKeyCredentialID gives a null property. Otherwise each row
            // triggers its own credential-manager lookup, and the Type column is cast straight to
            // the enum.
            return dt.Rows.Cast<DataRow>().Select(r => new Orchestrator
            {
                NodeId = Convert.ToInt32(r["NodeID"]),
                OrganizationId = r["OrganizationID"].ToString(),
                Credential = r["CredentialID"] == DBNull.Value
                    ? null
                    : this.credentialManager?.GetCredential<UsernamePasswordCredential>(
                        Convert.ToInt32(r["CredentialID"])),
                ApiKey = r["ApiKeyCredentialID"] == DBNull.Value
                    ? null
                    : this.credentialManager?.GetCredential<ApiKeyCredential>(Convert.ToInt32(r["ApiKeyCredentialID"])),
                EnableMetricsPolling = Convert.ToBoolean(r["EnableMetricsPolling"]),
                Type = (OrchestratorType)Convert.ToInt32(r["Type"]),
                Endpoint = r["DNS"].ToString(),
            });
        }
    }
}
