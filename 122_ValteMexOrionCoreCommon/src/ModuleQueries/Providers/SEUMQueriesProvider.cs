/*
 * Builds one element-count query for transactions and four alert query definitions, for
 * Transaction, Step, Location and Step Request, once in the constructor, and exposes both as
 * read-only lists. Every alert definition has one shape: the first query joins AlertStatus to
 * AlertDefinitions and to a per-type alerts data table whose ID equals AlertStatus.ActiveObject.
 * The second picks the object's ID and name from that same table for one ID given through a quoted
 * {0}. Each prefix argument matches the NetObjectPrefix literal in its query.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
    public class SEUMQueriesProvider : ModuleQueriesProviderBase
    {
        public SEUMQueriesProvider(IQueryFactory queryFactory)
        {
            // Counts every TransactionID in Orion.SEUM.Transactions, passing null as the third
            // argument.
            ElementCountQueries = new List<ElementCountQuery>
            {
                queryFactory.CreateElementCountQuery("SEUM.MaxTransactions",
                    @"SELECT COUNT(TransactionID) AS Transactions FROM Orion.SEUM.Transactions", null)
            }.AsReadOnly();

            // The ObjectType filter sits in the join to each alerts data table rather than the
            // AlertDefinitions join; with inner joins the result is the same. The LEFT JOIN on
            // Nodes with NodeID = 0 can match only a node with ID 0, so NodeID is NULL unless such
            // a row exists. The column shape still matches the other providers. Detail queries use
            // DISTINCT to keep one row per ID and return constant 0 and '' for NodeID and
            // NodeName. Step Request takes its name from StepFullName, the others from Name.
            AlertQueryDefinitions = new List<AlertQueryDefinition>
            {
                queryFactory.CreateAlertQueryDefinition("Transaction", "T",
                    @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'T' as NetObjectPrefix, Nodes.NodeID AS NodeID
                FROM AlertStatus WITH(NOLOCK)
                INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
                INNER JOIN SEUM_TransactionsAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = SEUM_TransactionsAlertsData.TransactionId AND AlertStatus.ObjectType = 'Transaction'
                LEFT JOIN Nodes WITH(NOLOCK) ON SEUM_TransactionsAlertsData.TransactionId = Nodes.NodeID AND Nodes.NodeID = 0",
                    @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.TransactionId AS NetObjectID, o.Name AS NetObjectName
                FROM SEUM_TransactionsAlertsData AS o WITH(NOLOCK)
                WHERE o.TransactionId = '{0}'"),
                queryFactory.CreateAlertQueryDefinition("Step", "TS",
                    @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'TS' as NetObjectPrefix, Nodes.NodeID AS NodeID
                FROM AlertStatus WITH(NOLOCK)
                INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
                INNER JOIN SEUM_TransactionStepsAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = SEUM_TransactionStepsAlertsData.TransactionStepId AND AlertStatus.ObjectType = 'Step'
                LEFT JOIN Nodes WITH(NOLOCK) ON SEUM_TransactionStepsAlertsData.TransactionStepId = Nodes.NodeID AND Nodes.NodeID = 0",
                    @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.TransactionStepId AS NetObjectID, o.Name AS NetObjectName
                FROM SEUM_TransactionStepsAlertsData AS o WITH(NOLOCK)
                WHERE o.TransactionStepId = '{0}'"),
                queryFactory.CreateAlertQueryDefinition("Location", "L",
                    @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'L' as NetObjectPrefix, Nodes.NodeID AS NodeID
                FROM AlertStatus WITH(NOLOCK)
                INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
                INNER JOIN SEUM_AgentsAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = SEUM_AgentsAlertsData.LocationId AND AlertStatus.ObjectType = 'Location'
                LEFT JOIN Nodes WITH(NOLOCK) ON SEUM_AgentsAlertsData.LocationId = Nodes.NodeID AND Nodes.NodeID = 0",
                    @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.LocationId AS NetObjectID, o.Name AS NetObjectName
                FROM SEUM_AgentsAlertsData AS o WITH(NOLOCK)
                WHERE o.LocationId = '{0}'"),
                queryFactory.CreateAlertQueryDefinition("Step Request", "TSR",
                    @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'TSR' as NetObjectPrefix, Nodes.NodeID AS NodeID
                FROM AlertStatus WITH(NOLOCK)
                INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
                INNER JOIN SEUM_TransactionStepRequestsAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = SEUM_TransactionStepRequestsAlertsData.TransactionStepRequestId AND AlertStatus.ObjectType = 'Step Request'
                LEFT JOIN Nodes WITH(NOLOCK) ON SEUM_TransactionStepRequestsAlertsData.TransactionStepRequestId = Nodes.NodeID AND Nodes.NodeID = 0",
                    @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.TransactionStepRequestId AS NetObjectID, o.StepFullName AS NetObjectName
                FROM SEUM_TransactionStepRequestsAlertsData AS o WITH(NOLOCK)
                WHERE o.TransactionStepRequestId = '{0}'")
            }.AsReadOnly();
        }

        public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
        /// <summary>
        /// Get-only and set once in the constructor, so the four definitions never change during
        /// the instance's life.
        /// </summary>
        public override IReadOnlyList<AlertQueryDefinition> AlertQueryDefinitions { get; }
    }
}
