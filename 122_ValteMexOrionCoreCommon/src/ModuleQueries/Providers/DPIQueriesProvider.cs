/*
 * Defines alert queries for two alert object types, one per application and one per application on
 * a node, alongside a single empty element count entry; both lists are built once in the
 * constructor and are read-only afterwards.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
	public class DPIQueriesProvider : ModuleQueriesProviderBase
	{
		public DPIQueriesProvider(IQueryFactory queryFactory)
		{
			ElementCountQueries = new List<ElementCountQuery> { queryFactory.CreateEmptyQueryElement() }.AsReadOnly();

			// In the per-application entry, the LEFT JOIN on Nodes.NodeID = 0 keeps every row but
			// supplies node columns only when a node with ID 0 exists, so NodeID and NodeName are
			// otherwise null. Its inner join on assignments yields one row per assignment and
			// drops applications with none. The per-node entry matches ActiveObject against
			// ApplicationNodeID and reports the node itself under prefix N. It also quotes '{0}',
			// so the ID is compared as text.
			AlertQueryDefinitions = new List<AlertQueryDefinition>
				{
					queryFactory.CreateAlertQueryDefinition("QoE Application", "DPA", @"SELECT DPI_AlertApplicationsInfo.ApplicationID AS ActiveNetObject, 'DPA' as NetObjectPrefix, Nodes.NodeID AS NodeID
				FROM AlertStatus WITH(NOLOCK)
				INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'QoE Application'
				INNER JOIN DPI_AlertApplicationsInfo WITH(NOLOCK) ON AlertStatus.ActiveObject = DPI_AlertApplicationsInfo.ApplicationID
				INNER JOIN DPI_ApplicationAssignments WITH(NOLOCK) ON DPI_AlertApplicationsInfo.ApplicationID = DPI_ApplicationAssignments.ApplicationID
				LEFT JOIN Nodes WITH(NOLOCK) ON DPI_ApplicationAssignments.NodeID = Nodes.NodeID AND Nodes.NodeID = 0", @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, DPI_AlertApplicationsInfo.ApplicationID AS NetObjectID, DPI_AlertApplicationsInfo.Name AS NetObjectName
				FROM DPI_AlertApplicationsInfo WITH(NOLOCK)
				LEFT JOIN Nodes n WITH(NOLOCK) ON n.NodeID = 0
				WHERE DPI_AlertApplicationsInfo.ApplicationID = {0}"),

					queryFactory.CreateAlertQueryDefinition("QoE Application (per node)", "N", @"SELECT Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, DPI_AlertApplicationAssignmentInfo.NodeID AS NodeID
				FROM AlertStatus WITH(NOLOCK)
				INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'QoE Application (per node)'
				INNER JOIN DPI_AlertApplicationAssignmentInfo WITH(NOLOCK) ON AlertStatus.ActiveObject = DPI_AlertApplicationAssignmentInfo.ApplicationNodeID
				INNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = DPI_AlertApplicationAssignmentInfo.NodeID", @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, DPI_AlertApplicationAssignmentInfo.NodeID AS NetObjectID, n.Caption AS NetObjectName
				FROM DPI_AlertApplicationAssignmentInfo WITH(NOLOCK)
				INNER JOIN Nodes n WITH(NOLOCK) ON n.NodeID = DPI_AlertApplicationAssignmentInfo.NodeID
				WHERE DPI_AlertApplicationAssignmentInfo.ApplicationNodeID = '{0}'")
				}.AsReadOnly();
		}

		public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
		public override IReadOnlyList<AlertQueryDefinition> AlertQueryDefinitions { get; }
	}
}
