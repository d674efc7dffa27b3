/*
 * Persists orchestrator records and node-to-orchestrator assignments in SQL tables, keeps the
 * related credentials in the shared credential store, and publishes a created, modified or deleted
 * notification after the changes it writes. Node assignments live in Orchestrators_Nodes keyed by
 * NodeID, orchestrator settings live in Orchestrators_Info, and NodeSettings rows named
 * NeedsInventoryV2 flag nodes for later inventory. UpsertOrchestrator drives most of the flow: it
 * reads the stored row, reconciles both credentials, writes the row, and on setting changes clears
 * the orchestrator's node assignments and re-flags candidate nodes. Several notifications read the
 * orchestrator type from Orchestrators_Info, so that row must exist when they are built.
 */
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using ValteMex.Orion.Core.SharedCredentials.Exceptions;
using ValteMex.Orion.Orchestrators.Common.Enums;
using ValteMex.Orion.Orchestrators.Common.Models;
using ValteMex.Orion.Orchestrators.Common.Models.PubSub;
using ValteMex.Orion.PubSub;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Orchestrators.Common.DAL
{
    public class OrchestratorManagementDAL : IOrchestratorManagementDAL
    {
        /// <summary>
        /// Shared by all instances and used here only to log credential deletions in
        /// UpsertCredential.
        /// </summary>
        private static readonly Log Log = new Log();
        /// <summary>
        /// Store used to resolve, add, update and delete the orchestrator's username/password and
        /// API key credentials.
        /// </summary>
        private readonly ISharedCredentialManager credentialManager;
        /// <summary>
        /// Receives every OrchestratorNotification this class publishes.
        /// </summary>
        private readonly IPublisherManager publisherManager;

        /// <summary>
        /// Either dependency being null throws ArgumentNullException.
        /// </summary>
        public OrchestratorManagementDAL(
            ISharedCredentialManager credentialManager,
            IPublisherManager publisherManager)
        {
            this.credentialManager = credentialManager ?? throw new ArgumentNullException(nameof(credentialManager));
            this.publisherManager = publisherManager ?? throw new ArgumentNullException(nameof(publisherManager));
        }

        /// <summary>
        /// Creates or updates the assignment row for nodeId and writes only when the orchestrator
        /// or device differs from what is stored. The notification carries the OrchestratorType of
        /// the new orchestrator plus only the fields that changed, each paired with an old_ value.
        /// For example, moving node 5 from orchestrator 10 to 20 with the same device publishes
        /// OrchestratorNodeID 20 and old_OrchestratorNodeID 10 but no DeviceID entries. Setting
        /// skipNotificationPublishing also skips the type lookup.
        /// </summary>
        public void AssignOrchestrator(int nodeId, int orchestratorNodeId, string nodeDeviceId, bool skipNotificationPublishing = false)
        {
            var sqlFind = @"
SELECT 
    [OrchestratorNodeID], 
    [DeviceID]
FROM [Orchestrators_Nodes] WITH(NOLOCK)
WHERE NodeID = @nodeId";
            DataTable data;
            using (var cmd = SqlHelper.GetTextCommand(sqlFind))
            {
                cmd.Parameters.AddWithValue("nodeId", nodeId);

                data = SqlHelper.ExecuteDataTable(cmd);
            }

            // Only the first row is read, while the update below applies to every row with this
            // NodeID.
            if (data.Rows.Count > 0)
            {
                var dataByNode = data.Rows[0];
                var oldOrchestratorNodeId = Convert.ToInt32(dataByNode["OrchestratorNodeID"]);
                // A NULL DeviceID becomes an empty string here, so it compares unequal to a null
                // nodeDeviceId.
                var oldDeviceId = dataByNode["DeviceID"].ToString();

                if (oldOrchestratorNodeId != orchestratorNodeId || oldDeviceId != nodeDeviceId)
                {
                    var sqlUpdate = @"
UPDATE [Orchestrators_Nodes]
SET OrchestratorNodeID = @orchestratorNodeId,
    DeviceID = @deviceId
WHERE NodeID = @nodeId";
                    using (var cmd = SqlHelper.GetTextCommand(sqlUpdate))
                    {
                        cmd.Parameters.AddWithValue("orchestratorNodeId", orchestratorNodeId);
                        cmd.Parameters.AddWithValue("deviceId", nodeDeviceId);
                        cmd.Parameters.AddWithValue("nodeId", nodeId);

                        SqlHelper.ExecuteNonQuery(cmd);
                    }

                    if (!skipNotificationPublishing)
                    {
                        // Read after the update so the type belongs to the newly assigned
                        // orchestrator; that orchestrator must have an Orchestrators_Info row.
                        var orchestratorType = GetOrchestratorType(orchestratorNodeId);

                        var notificationChange = new Dictionary<string, object> { { nameof(OrchestratorType), orchestratorType } };
                        if (oldOrchestratorNodeId != orchestratorNodeId)
                        {
                            notificationChange.Add("OrchestratorNodeID", orchestratorNodeId);
                            notificationChange.Add(
                                "old_OrchestratorNodeID",
                                oldOrchestratorNodeId);
                        }

                        if (oldDeviceId != nodeDeviceId)
                        {
                            notificationChange.Add("DeviceID", nodeDeviceId);
                            notificationChange.Add(
                                "old_DeviceID",
                                oldDeviceId);
                        }

                        this.publisherManager.Publish(
                            new OrchestratorNotification(
                                IndicationType.Modified,
                                "Orion.Orchestrators.Nodes",
                                nodeId,
                                notificationChange));
                    }
                }
            }
            else
            {
                // The positional VALUES list relies on the table's columns being ordered NodeID,
                // OrchestratorNodeID, DeviceID.
                var sqlInsert = @"
INSERT INTO [Orchestrators_Nodes]
VALUES (@nodeId, @orchestratorNodeId, @deviceId)";
                using (var cmd = SqlHelper.GetTextCommand(sqlInsert))
                {
                    cmd.Parameters.AddWithValue("nodeId", nodeId);
                    cmd.Parameters.AddWithValue("orchestratorNodeId", orchestratorNodeId);
                    cmd.Parameters.AddWithValue("deviceId", nodeDeviceId);

                    SqlHelper.ExecuteNonQuery(cmd);
                }

                if (!skipNotificationPublishing)
                {
                    var orchestratorType = GetOrchestratorType(orchestratorNodeId);

                    this.publisherManager.Publish(
                        new OrchestratorNotification(
                            IndicationType.Created,
                            "Orion.Orchestrators.Nodes",
                            nodeId,
                            new Dictionary<string, object>
                            {
                                { nameof(OrchestratorType), orchestratorType },
                                { "OrchestratorNodeID", orchestratorNodeId },
                                { "DeviceID", nodeDeviceId }
                            }));
                }
            }

            data.Dispose();
        }

        /// <summary>
        /// Flags SNMP nodes as needing inventory for the given type by inserting a NeedsInventoryV2
        /// setting whose value is the enum's name. A node qualifies when its Vendor or Description
        /// contains that name and its SysObjectId starts with any of the given prefixes.
        /// </summary>
        public void MarkUnboundNodesForLazyInventory(OrchestratorType orchestratorType, params string[] nodesSysObjectPrefixes)
        {
            // Each prefix becomes its own numbered parameter. With two prefixes, the condition on
            // @sysObjectPrefix0 is joined by OR to the same form on @sysObjectPrefix1. At least
            // one prefix is needed for the parenthesised OR group to contain a condition.
            var sysObjectConditions = nodesSysObjectPrefixes.Select((p, i) => $"n.SysObjectId Like @sysObjectPrefix{i} + '%'");
            // The NOT IN subquery skips nodes already flagged with this type, so repeated calls
            // add no duplicate settings.
            var sqlNodeWithOwner = $@"
INSERT INTO [NodeSettings] (NodeID, SettingName, SettingValue)
SELECT NodeID, 'NeedsInventoryV2', '{orchestratorType}'
FROM Nodes n WITH(NOLOCK)
WHERE 
    n.ObjectSubType = 'SNMP' AND 
    (n.Vendor Like '%{orchestratorType}%' OR n.Description Like '%{orchestratorType}%') AND
    ({string.Join(" OR ", sysObjectConditions)}) AND
    n.NodeID NOT IN (
        SELECT NodeID
		FROM [dbo].[NodeSettings] WITH(NOLOCK)
		WHERE
            SettingName = 'NeedsInventoryV2' AND
			SettingValue = '{orchestratorType}')";
            using (var cmd = SqlHelper.GetTextCommand(sqlNodeWithOwner))
            {
                for (var i = 0; i < nodesSysObjectPrefixes.Length; i++)
                {
                    // A null prefix is sent as an empty string, so its condition matches every
                    // SysObjectId.
                    cmd.Parameters.AddWithValue($"sysObjectPrefix{i}", nodesSysObjectPrefixes[i] ?? string.Empty);
                }

                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Removes the node's assignment and publishes a Deleted notification carrying the former
        /// orchestrator and its type. The select and the delete run as one batch. Because the
        /// select joins Orchestrators_Info, an assignment whose orchestrator has no info row is
        /// still deleted, but no values are read and nothing is published.
        /// </summary>
        public void UnassignOrchestrator(int nodeId)
        {
            // Zero means no assignment was found and suppresses the notification below.
            var orchestratorNodeId = 0;
            var orchestratorType = 0;
            var sqlSelect = @"
SELECT n.[OrchestratorNodeID], i.[Type] FROM [Orchestrators_Nodes] n WITH(NOLOCK)
JOIN [Orchestrators_Info] i WITH(NOLOCK) ON n.OrchestratorNodeID = i.NodeID
WHERE n.NodeID = @nodeId

DELETE FROM [Orchestrators_Nodes]
WHERE NodeID = @nodeId";
            using (var cmd = SqlHelper.GetTextCommand(sqlSelect))
            {
                cmd.Parameters.AddWithValue("nodeId", nodeId);

                using (var data = SqlHelper.ExecuteDataTable(cmd))
                {
                    var dataByNode = data.Rows.Cast<DataRow>().FirstOrDefault();

                    if (dataByNode != null)
                    {
                        orchestratorNodeId = Convert.ToInt32(dataByNode["OrchestratorNodeID"]);
                        orchestratorType = Convert.ToInt32(dataByNode["Type"]);
                    }
                }
            }

            if (orchestratorNodeId > 0)
            {
                this.publisherManager.Publish(
                    new OrchestratorNotification(
                        IndicationType.Deleted,
                        "Orion.Orchestrators.Nodes",
                        nodeId,
                        new Dictionary<string, object>
                        {
                            { nameof(OrchestratorType), orchestratorType },
                            { "OrchestratorNodeID", orchestratorNodeId }
                        }));
            }
        }

        /// <summary>
        /// Inserts or updates the Orchestrators_Info row for orchestrator.NodeId and publishes a
        /// Created or Modified notification. The stored row is loaded with its credentials resolved
        /// from the store. Both credentials are then reconciled before any comparison, and only
        /// after that are the row parameters built.
        /// </summary>
        public void UpsertOrchestrator(Orchestrator orchestrator)
        {
            var sqlSelect = @"
SELECT 
    [NodeID],
    [EnableMetricsPolling],
    [OrganizationID],
    [Type],
    [CredentialID],
    [ApiKeyCredentialID]
FROM [Orchestrators_Info] WITH(NOLOCK)
WHERE NodeID = @nodeId";
            var sqlInsert = @"
INSERT INTO [Orchestrators_Info]
VALUES (@nodeId, @enableMetricsPolling, @organizationID, @type, @credentialID, @apiKeyCredentialID)";
            var sqlUpdate = @"
UPDATE [Orchestrators_Info]
SET EnableMetricsPolling = @enableMetricsPolling,
    OrganizationID = @organizationID,
    Type = @type,
    CredentialID = @credentialID,
    ApiKeyCredentialID = @apiKeyCredentialID
WHERE NodeID = @nodeId";
            Orchestrator existedOrchestrator;
            using (var cmd = SqlHelper.GetTextCommand(sqlSelect))
            {
                cmd.Parameters.AddWithValue("nodeId", orchestrator.NodeId);

                // A credential ID that no longer resolves in the store loads as null, so that
                // credential counts as absent in the comparisons below.
                using (var data = SqlHelper.ExecuteDataTable(cmd))
                    existedOrchestrator = data.Rows
                        .Cast<DataRow>()
                        .Select(r => new Orchestrator()
                        {
                            NodeId = Convert.ToInt32(r["NodeID"]),
                            Credential = r["CredentialID"] == DBNull.Value
                                ? null
                                : TryGetCredential<UsernamePasswordCredential>(Convert.ToInt32(r["CredentialID"])),
                            ApiKey = r["ApiKeyCredentialID"] == DBNull.Value
                                ? null
                                : TryGetCredential<ApiKeyCredential>(Convert.ToInt32(r["ApiKeyCredentialID"])),
                            OrganizationId = r["OrganizationID"].ToString(),
                            EnableMetricsPolling = Convert.ToBoolean(r["EnableMetricsPolling"]),
                            Type = (OrchestratorType)Convert.ToInt32(r["Type"])
                        })
                        .FirstOrDefault();
            }

            // Must run before the parameters and comparisons, because UpsertCredential sets the
            // incoming credential's ID, either to the matching stored ID or to the one assigned
            // when it is added. These credential writes happen even when the row itself later
            // turns out unchanged.
            UpsertCredential(orchestrator.Credential, existedOrchestrator?.Credential);
            UpsertCredential(orchestrator.ApiKey, existedOrchestrator?.ApiKey);

            // One parameter set serves both the insert and the update; a missing organization or
            // credential is written as NULL.
            var sqlParameters = new[]
            {
                new SqlParameter("enableMetricsPolling", orchestrator.EnableMetricsPolling),
                new SqlParameter("organizationID", orchestrator.OrganizationId ?? (object)DBNull.Value),
                new SqlParameter("type", orchestrator.Type),
                orchestrator.Credential == null
                    ? new SqlParameter("credentialID", DBNull.Value)
                    : new SqlParameter("credentialID", orchestrator.Credential?.ID),
                orchestrator.ApiKey == null
                    ? new SqlParameter("apiKeyCredentialID", DBNull.Value)
                    : new SqlParameter("apiKeyCredentialID", orchestrator.ApiKey?.ID),
                new SqlParameter("nodeId", orchestrator.NodeId),
            };

            if (existedOrchestrator != null)
            {
                // Nothing is written when every stored field already matches.
                if (existedOrchestrator.OrganizationId == orchestrator.OrganizationId &&
                    existedOrchestrator.EnableMetricsPolling == orchestrator.EnableMetricsPolling &&
                    existedOrchestrator.Type == orchestrator.Type &&
                    existedOrchestrator.Credential?.ID == orchestrator.Credential?.ID &&
                    existedOrchestrator.ApiKey?.ID == orchestrator.ApiKey?.ID)
                {
                    return;
                }

                using (var cmd = SqlHelper.GetTextCommand(sqlUpdate))
                {
                    cmd.Parameters.AddRange(sqlParameters);

                    SqlHelper.ExecuteNonQuery(cmd);
                }

                // Each changed field adds a pair: the new value under its name and the prior value
                // under old_ plus the name. For example, turning polling off adds
                // EnableMetricsPolling false and old_EnableMetricsPolling true.
                var changes = new Dictionary<string, object>();

                if (existedOrchestrator.OrganizationId != orchestrator.OrganizationId)
                {
                    changes.Add("OrganizationID", orchestrator.OrganizationId);
                    changes.Add("old_OrganizationID", existedOrchestrator.OrganizationId);

                    // A new organization invalidates the current assignments, so every node is
                    // unassigned and then the candidate nodes are re-flagged for inventory.
                    UnassignOrchestratorNodes(orchestrator.NodeId);
                    MarkUnboundNodesForLazyInventory(orchestrator.Type, orchestrator.DevicesSysObjectPrefixes);
                }

                if (existedOrchestrator.EnableMetricsPolling != orchestrator.EnableMetricsPolling)
                {
                    changes.Add(nameof(orchestrator.EnableMetricsPolling), orchestrator.EnableMetricsPolling);
                    changes.Add($"old_{nameof(orchestrator.EnableMetricsPolling)}", existedOrchestrator.EnableMetricsPolling);

                    // Enabling polling only flags candidate nodes; disabling it drops every node
                    // assignment of this orchestrator.
                    if (orchestrator.EnableMetricsPolling)
                    {
                        MarkUnboundNodesForLazyInventory(orchestrator.Type, orchestrator.DevicesSysObjectPrefixes);
                    }
                    else
                    {
                        UnassignOrchestratorNodes(orchestrator.NodeId);
                    }
                }

                if (existedOrchestrator.Type != orchestrator.Type)
                {
                    changes.Add(nameof(orchestrator.Type), orchestrator.Type);
                    changes.Add($"old_{nameof(orchestrator.Type)}", existedOrchestrator.Type);

                    // Re-flagging uses the new type, so nodes are matched against the new type's
                    // name. When several fields change, these helpers can run more than once, and
                    // the NOT IN check keeps the flagging from duplicating settings.
                    UnassignOrchestratorNodes(orchestrator.NodeId);
                    MarkUnboundNodesForLazyInventory(orchestrator.Type, orchestrator.DevicesSysObjectPrefixes);
                }

                if (existedOrchestrator.Credential?.ID != orchestrator.Credential?.ID)
                {
                    changes.Add($"{nameof(orchestrator.Credential)}ID", orchestrator.Credential?.ID);
                    changes.Add($"old_{nameof(orchestrator.Credential)}ID", existedOrchestrator.Credential?.ID);
                }

                if (existedOrchestrator.ApiKey?.ID != orchestrator.ApiKey?.ID)
                {
                    changes.Add("ApiKeyCredentialID", orchestrator.ApiKey?.ID);
                    changes.Add("old_ApiKeyCredentialID", existedOrchestrator.ApiKey?.ID);
                }

                // Published after the row update and the node side effects, and carries only the
                // changed pairs.
                this.publisherManager.Publish(
                    new OrchestratorNotification(
                        IndicationType.Modified,
                        "Orion.Orchestrators.Info",
                        orchestrator.NodeId,
                        changes));
            }
            else
            {
                // The positional VALUES list relies on the column order NodeID,
                // EnableMetricsPolling, OrganizationID, Type, CredentialID, ApiKeyCredentialID.
                using (var cmd = SqlHelper.GetTextCommand(sqlInsert))
                {
                    cmd.Parameters.AddRange(sqlParameters);

                    SqlHelper.ExecuteNonQuery(cmd);
                }

                // A new orchestrator flags its candidate nodes at once; it has no existing
                // assignments to clear.
                MarkUnboundNodesForLazyInventory(orchestrator.Type, orchestrator.DevicesSysObjectPrefixes);

                this.publisherManager.Publish(
                    new OrchestratorNotification(
                        IndicationType.Created,
                        "Orion.Orchestrators.Info",
                        orchestrator.NodeId,
                        new Dictionary<string, object>
                        {
                            { nameof(orchestrator.EnableMetricsPolling), orchestrator.EnableMetricsPolling },
                            { "OrganizationID", orchestrator.OrganizationId },
                            { nameof(orchestrator.Type), orchestrator.Type },
                            { $"{nameof(orchestrator.Credential)}ID", orchestrator.Credential?.ID },
                            { "ApiKeyCredentialID", orchestrator.ApiKey?.ID }
                        }));
            }
        }

        /// <summary>
        /// Unassignment runs first because it looks up the orchestrator type in Orchestrators_Info,
        /// and deleting that row earlier would leave the per-node notifications without a type. The
        /// device rows and the info row are then removed in one batch. The final Deleted
        /// notification carries no field values.
        /// </summary>
        public void DeleteOrchestrator(int orchestratorNodeId)
        {
            UnassignOrchestratorNodes(orchestratorNodeId);

            var sqlDelete = $@"
DELETE FROM [Orchestrators_Devices]
WHERE OrchestratorNodeID = @orchestratorNodeId

DELETE FROM [Orchestrators_Info]
WHERE NodeID = @orchestratorNodeId";
            using (var cmd = SqlHelper.GetTextCommand(sqlDelete))
            {
                cmd.Parameters.AddWithValue("orchestratorNodeId", orchestratorNodeId);
                SqlHelper.ExecuteNonQuery(cmd);
            }

            this.publisherManager.Publish(
                new OrchestratorNotification(
                    IndicationType.Deleted,
                    "Orion.Orchestrators.Info",
                    orchestratorNodeId));
        }

        /// <summary>
        /// Reconciles an incoming credential with the one currently stored for the orchestrator. A
        /// null incoming credential deletes the existing one when that one has an ID. A matching
        /// credential reuses the stored ID and writes nothing. Otherwise the credential is renamed
        /// ApiAccess, then updated when its own ID resolves in the store or added when it does not.
        /// Any previously assigned credential is deleted once a new one has been added.
        /// </summary>
        public void UpsertCredential<TCredential>(TCredential credential, TCredential existingCredential = null)
            where TCredential : Credential, ICredentialMatch, new()
        {
            if (credential == null)
            {
                if (existingCredential != null && existingCredential.ID.HasValue)
                {
                    Log.InfoFormat($"Unassignment of a credential detected - deleting old credential ID {existingCredential.ID.Value}");
                    this.credentialManager.DeleteCredential(existingCredential.Owner, existingCredential.ID.Value);
                }
                return;
            }

            if (credential.Match(existingCredential))
            {
                // Copying the ID lets the caller store the existing credential ID without another
                // write to the credential store.
                credential.ID = existingCredential.ID;
            }
            else
            {
                credential.Name = "ApiAccess";
                var storedCredential = TryGetCredential<TCredential>(credential.ID);
                if (storedCredential != null)
                {
                    // An incoming ID that already exists in the store is updated in place, so that
                    // stored credential is kept.
                    this.credentialManager.UpdateCredential("Orion.Orchestrators", credential);
                }
                else
                {
                    this.credentialManager.AddCredential("Orion.Orchestrators", credential);
                }

                // Checked after the write so that a failed add or update stops the orchestrator
                // row from being saved without a credential ID. The exception leaves
                // UpsertOrchestrator before any of its SQL writes run.
                if (credential.IsBroken || !credential.ID.HasValue)
                {
                    throw new ApplicationException("Credential is broken");
                }

                // An update kept the stored credential, so deletion follows only an add that
                // replaced an earlier credential.
                if (storedCredential == null && existingCredential != null)
                {
                    Log.InfoFormat($"Reassignment of a credential detected - deleting old credential ID {existingCredential.ID.Value}");
                    this.credentialManager.DeleteCredential(existingCredential.Owner, existingCredential.ID.Value);
                }
            }
        }

        /// <summary>
        /// Returns null without calling the store for a null or zero ID, and also for an ID the
        /// store reports as not found; other exceptions from the store propagate.
        /// </summary>
        private TCredential TryGetCredential<TCredential>(int? credentialId)
            where TCredential : Credential, new()
        {
            try
            {
                return credentialId.HasValue && credentialId.Value != 0
                    ? this.credentialManager.GetCredential<TCredential>(credentialId.Value)
                    : null;
            }
            catch (CredentialNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Deletes every assignment row for the orchestrator and publishes one Deleted notification
        /// per removed node. The table variable captures the node IDs before the delete so that the
        /// final select can still return them.
        /// </summary>
        private void UnassignOrchestratorNodes(int orchestratorNodeId)
        {
            var sqlSelectUpdated = @"
DECLARE @nodeIds TABLE (NodeId int)

INSERT INTO @nodeIds (NodeID)
SELECT [NodeID]
FROM [Orchestrators_Nodes] WITH(NOLOCK)
WHERE OrchestratorNodeID = @orchestratorNodeId

DELETE n FROM [Orchestrators_Nodes] n
JOIN @nodeIds i ON n.NodeID = i.NodeId

SELECT NodeID FROM @nodeIds";
            List<int> nodeIds;
            using (var cmd = SqlHelper.GetTextCommand(sqlSelectUpdated))
            {
                cmd.Parameters.AddWithValue("orchestratorNodeId", orchestratorNodeId);
                using (var data = SqlHelper.ExecuteDataTable(cmd))
                {
                    nodeIds = data.Rows
                        .Cast<DataRow>()
                        .Select(r => Convert.ToInt32(r["NodeID"]))
                        .ToList();
                }
            }

            // With no assigned nodes the method returns here, before the type lookup.
            if (!nodeIds.Any())
            {
                return;
            }

            // Looked up once and shared by all notifications; the orchestrator's
            // Orchestrators_Info row must still exist at this point.
            var orchestratorType = GetOrchestratorType(orchestratorNodeId);

            nodeIds.ForEach(nodeId => this.publisherManager.Publish(
                new OrchestratorNotification(
                    IndicationType.Deleted,
                    "Orion.Orchestrators.Nodes",
                    nodeId,
                    new Dictionary<string, object>
                    {
                        { nameof(OrchestratorType), orchestratorType },
                        { "OrchestratorNodeID", orchestratorNodeId }
                    })));
        }

        /// <summary>
        /// Returns the Type column for the orchestrator. The unboxing cast needs an int result, so
        /// a missing row or a NULL Type ends in an exception rather than a default value.
        /// </summary>
        private int GetOrchestratorType(int orchestratorNodeId)
        {
            var sqlSelect = @"
SELECT [Type] FROM [Orchestrators_Info] WITH(NOLOCK)
WHERE NodeID = @orchestratorNodeId";
            int orchestratorType;
            using (var cmd = SqlHelper.GetTextCommand(sqlSelect))
            {
                cmd.Parameters.AddWithValue("orchestratorNodeId", orchestratorNodeId);

                orchestratorType = (int)SqlHelper.ExecuteScalar(cmd);
            }

            return orchestratorType;
        }
    }
}
