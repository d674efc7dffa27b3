/*
 * Supplies the licensing element counts and the alert query definitions for one module. Both are
 * built once in the constructor and exposed as read-only lists through the base class overrides.
 * Each element count query pairs an element type with a SWQL statement and with a display name
 * resolved through the token substitution wrapper. Each alert query definition pairs an alert
 * object type and net object prefix with two statements. The first lists the objects that have
 * triggered alerts of that type, and the second fetches node and object names for a single object
 * ID put in at {0}.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
	public class APMQueriesProvider : ModuleQueriesProviderBase
	{
		/// <summary>
		/// Both dependencies are used only while the constructor runs and neither is kept, so the
		/// query texts and display names are fixed once the object exists.
		/// </summary>
		public APMQueriesProvider(IQueryFactory queryFactory, ITokenSubstitutionWrapper tokenSubstitutionWrapper)
		{
			// The Components query adds two parts. The first counts enabled components whose
			// application template has no custom application type, whether null or empty string.
			// The second gives a fixed weight to each application of a non-null custom type: 50
			// for ABAA, ABSA or ABXA, 30 for ABIA, 5 for ABTA and 0 otherwise, without looking at
			// Disabled. Empty-type applications weigh 0 there, so they are not counted twice.
			// Example: 10 plain components plus 2 ABSA applications give 10 + 100 = 110, and with
			// CountedFeatureElementFactor 0.25 the result is 110 × 0.75 = 82.5.
			ElementCountQueries = new List<ElementCountQuery>
			{
				queryFactory.CreateElementCountQuery(
					WellKnownElementTypes.APM.Components,
					@"
				SELECT SUM(Components)*(1-CountedFeatureElementFactor) AS Components
				FROM
				(
					SELECT COUNT(c.ComponentID) AS Components
					FROM Orion.APM.ComponentExt c
						INNER JOIN Orion.APM.Application a ON c.ApplicationID = a.ApplicationID
					WHERE c.Disabled = 0 AND ISNULL(a.Template.CustomApplicationType, '') = ''
					UNION ALL (
					SELECT  CASE a.Template.CustomApplicationType
						 WHEN 'ABAA' THEN 50
						 WHEN 'ABSA' THEN 50
						 WHEN 'ABXA' THEN 50
						 WHEN 'ABIA' THEN 30
						 WHEN 'ABTA' THEN 5
						 ELSE 0
						END * COUNT(a.ApplicationID) AS Components
					FROM Orion.APM.Application a
					WHERE a.Template.CustomApplicationType IS NOT NULL
					GROUP BY a.Template.CustomApplicationType)
				)
				INNER JOIN Orion.APM.LicenseInfo ON 1=1
			",
					tokenSubstitutionWrapper.Parse("@{R=APM.Strings;K=LicenseElementDisplayName_Components;E=xml}")
					),
				queryFactory.CreateElementCountQuery(
					WellKnownElementTypes.APM.Nodes,
					@"
				SELECT IsNull(COUNT(DistinctNodes)*(CountedFeatureElementFactor),0) AS Nodes
				FROM
				(
					SELECT DISTINCT n.NodeID AS DistinctNodes
					FROM Orion.APM.Application AS a
					INNER JOIN Orion.Nodes n
					ON n.NodeID = a.NodeID
					UNION(
					SELECT DISTINCT  n.NodeID as DistinctNodes
					FROM Orion.APIPoller.ValueToMonitor as vtm
					INNER JOIN Orion.APIPoller.ApiPoller as ap
						ON vtm.RequestDetails.ApiPollerId = ap.Id
					INNER JOIN Orion.Nodes n
						ON ap.RelatedEntityId = n.NodeID
						AND ap.RelatedEntityType = 'Orion.Nodes')
				)
				INNER JOIN Orion.APM.LicenseInfo ON 1=1
			",
					tokenSubstitutionWrapper.Parse("SAM Nodes")
					)
			}.AsReadOnly();

			// Each definition's name must equal the AlertStatus.ObjectType literal in its first
			// statement, because that join condition is what selects its alert rows. Node Warranty
			// uses prefix N, so its alerts point at the node itself. The SQL Server entries inner
			// join the application alert data without reading it, so objects lacking that row are
			// dropped. The Exchange mailbox entry finds its node through the active database
			// copy's application, so a mailbox with no active copy yields no row. The expensive
			// query and scheduled task entries report a fixed label as the object name.
			AlertQueryDefinitions = new List<AlertQueryDefinition>
			{
				queryFactory.CreateAlertQueryDefinition("Node Warranty", "N", @"SELECT
        Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID
        FROM AlertStatus WITH(NOLOCK)
        INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Node Warranty'
        INNER JOIN [AssetInventory_NodeAlertData] WITH(NOLOCK) ON [AssetInventory_NodeAlertData].NodeID=AlertStatus.ActiveObject
        INNER JOIN Nodes WITH(NOLOCK) ON [AssetInventory_NodeAlertData].NodeID=Nodes.NodeID", @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, n.NodeID AS NetObjectID, n.Caption AS NetObjectName
        FROM [AssetInventory_NodeAlertData] ai WITH(NOLOCK)
        INNER JOIN Nodes n WITH(NOLOCK) ON ai.NodeID=n.NodeID
        WHERE ai.NodeID = {0}"),

                queryFactory.CreateAlertQueryDefinition("AppInsight for SQL: Database", "ABSD", @"SELECT APM_SqlBbDatabaseAlertsData.DatabaseID AS ActiveNetObject, 'ABSD' as NetObjectPrefix, Nodes.NodeID AS NodeID
              FROM AlertStatus WITH(NOLOCK)
              INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'AppInsight for SQL: Database'
              INNER JOIN APM_SqlBbDatabaseAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = APM_SqlBbDatabaseAlertsData.DatabaseID
              INNER JOIN APM_SqlBbApplicationAlertsData WITH(NOLOCK) ON APM_SqlBbDatabaseAlertsData.ApplicationID = APM_SqlBbApplicationAlertsData.ApplicationID
              INNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = APM_SqlBbDatabaseAlertsData.NodeID", @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, APM_SqlBbDatabaseAlertsData.DatabaseID AS NetObjectID, APM_SqlBbDatabaseAlertsData.DatabaseName AS NetObjectName
              FROM APM_SqlBbDatabaseAlertsData WITH(NOLOCK)
              INNER JOIN Nodes n WITH(NOLOCK) ON n.NodeID = APM_SqlBbDatabaseAlertsData.NodeID
              WHERE APM_SqlBbDatabaseAlertsData.DatabaseID = {0}"),

                queryFactory.CreateAlertQueryDefinition("AppInsight for SQL: Database File", "ABSF", @"SELECT APM_SqlBbDatabaseFileAlertsData.ID AS ActiveNetObject, 'ABSF' as NetObjectPrefix, Nodes.NodeID AS NodeID
			  FROM AlertStatus WITH(NOLOCK)
			  INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'AppInsight for SQL: Database File'
			  INNER JOIN APM_SqlBbDatabaseFileAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = APM_SqlBbDatabaseFileAlertsData.ID
			  INNER JOIN APM_SqlBbApplicationAlertsData WITH(NOLOCK) ON APM_SqlBbDatabaseFileAlertsData.ApplicationID = APM_SqlBbApplicationAlertsData.ApplicationID
			  INNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = APM_SqlBbDatabaseFileAlertsData.NodeID", @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, APM_SqlBbDatabaseFileAlertsData.ID AS NetObjectID, APM_SqlBbDatabaseFileAlertsData.[FileName] AS NetObjectName
			  FROM APM_SqlBbDatabaseFileAlertsData WITH(NOLOCK)
			  INNER JOIN Nodes n WITH(NOLOCK) ON n.NodeID = APM_SqlBbDatabaseFileAlertsData.NodeID
			  WHERE APM_SqlBbDatabaseFileAlertsData.ID = {0}"),

                queryFactory.CreateAlertQueryDefinition("AppInsight for SQL: Job Info", "ABSJ", @"SELECT APM_SqlBbJobAlertsData.ID AS ActiveNetObject, 'ABSJ' as NetObjectPrefix, Nodes.NodeID AS NodeID
			  FROM AlertStatus WITH(NOLOCK)
			  INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'AppInsight for SQL: Job Info'
			  INNER JOIN APM_SqlBbJobAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = APM_SqlBbJobAlertsData.ID
			  INNER JOIN APM_SqlBbApplicationAlertsData WITH(NOLOCK) ON APM_SqlBbJobAlertsData.ApplicationID = APM_SqlBbApplicationAlertsData.ApplicationID
			  INNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = APM_SqlBbJobAlertsData.NodeID", @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, APM_SqlBbJobAlertsData.ID AS NetObjectID, APM_SqlBbJobAlertsData.Name AS NetObjectName
			  FROM APM_SqlBbJobAlertsData WITH(NOLOCK)
			  INNER JOIN Nodes n WITH(NOLOCK) ON n.NodeID = APM_SqlBbJobAlertsData.NodeID
			  WHERE APM_SqlBbJobAlertsData.ID = {0}"),

                queryFactory.CreateAlertQueryDefinition("AppInsight for SQL: Expensive Queries Info", "ABSQ", @"SELECT APM_SqlBbQueryAlertsData.ID AS ActiveNetObject, 'ABSQ' as NetObjectPrefix, Nodes.NodeID AS NodeID
				  FROM AlertStatus WITH(NOLOCK)
				  INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'AppInsight for SQL: Expensive Queries Info'
				  INNER JOIN APM_SqlBbQueryAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = APM_SqlBbQueryAlertsData.ID
				  INNER JOIN APM_SqlBbApplicationAlertsData WITH(NOLOCK) ON APM_SqlBbQueryAlertsData.ApplicationID = APM_SqlBbApplicationAlertsData.ApplicationID
				  INNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = APM_SqlBbQueryAlertsData.NodeID", @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, APM_SqlBbQueryAlertsData.ID AS NetObjectID, 'SQL Query' AS NetObjectName
				  FROM APM_SqlBbQueryAlertsData WITH(NOLOCK)
				  INNER JOIN Nodes n WITH(NOLOCK) ON n.NodeID = APM_SqlBbQueryAlertsData.NodeID
				  WHERE APM_SqlBbQueryAlertsData.ID = {0}"),

                queryFactory.CreateAlertQueryDefinition("APM: Windows Scheduled Tasks", "ABTT", @"SELECT APM_WstmBbTaskAlertsData.ID AS ActiveNetObject, 'ABTT' as NetObjectPrefix, Nodes.NodeID AS NodeID
				  FROM AlertStatus WITH(NOLOCK)
				  INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'APM: Windows Scheduled Tasks'
				  INNER JOIN APM_WstmBbTaskAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = APM_WstmBbTaskAlertsData.ID
				  INNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = APM_WstmBbTaskAlertsData.NodeID", @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, APM_WstmBbTaskAlertsData.ID AS NetObjectID, 'Scheduled Task' AS NetObjectName
				  FROM APM_WstmBbTaskAlertsData WITH(NOLOCK)
				  INNER JOIN Nodes n WITH(NOLOCK) ON n.NodeID = APM_WstmBbTaskAlertsData.NodeID
				  WHERE APM_WstmBbTaskAlertsData.ID = {0}"),

                queryFactory.CreateAlertQueryDefinition("AppInsight for Exchange: Mailboxes", "ABXMB", @"SELECT data.ID AS ActiveNetObject, 'ABXMB' as NetObjectPrefix, Nodes.NodeID AS NodeID
			FROM AlertStatus WITH(NOLOCK)
			INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'AppInsight for Exchange: Mailboxes'
			INNER JOIN APM_ExBbMailboxAlertsData  AS data WITH(NOLOCK) ON AlertStatus.ActiveObject = data.ID
			INNER JOIN APM_ExBBCurrentMailboxDatabaseCopies AS dc ON dc.DatabaseID = data.DatabaseID  AND dc.IsActive = 1
			INNER JOIN APM_Application AS a ON a.ID = dc.ApplicationID
			INNER JOIN Nodes ON Nodes.NodeID = a.NodeID", @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, data.ID  AS NetObjectID, 'Mailbox' AS NetObjectName
			FROM APM_ExBbMailboxAlertsData  AS data WITH(NOLOCK)
			INNER JOIN APM_ExBBCurrentMailboxDatabaseCopies AS dc ON dc.DatabaseID = data.DatabaseID  AND dc.IsActive = 1
			INNER JOIN APM_Application AS a ON a.ID = dc.ApplicationID
			INNER JOIN Nodes AS n ON n.NodeID = a.NodeID
			WHERE data.ID = {0}"),

                queryFactory.CreateAlertQueryDefinition("AppInsight for Exchange: Replication Status", "ABXR", @"SELECT APM_ExBbReplicationStatusAlertsData.ID AS ActiveNetObject, 'ABXR' as NetObjectPrefix, Nodes.NodeID AS NodeID
			  FROM AlertStatus WITH(NOLOCK)
			  INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'AppInsight for Exchange: Replication Status'
			  INNER JOIN APM_ExBbReplicationStatusAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = APM_ExBbReplicationStatusAlertsData.ID
			  INNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = APM_ExBbReplicationStatusAlertsData.NodeID", @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, APM_ExBbReplicationStatusAlertsData.ID AS NetObjectID, APM_ExBbReplicationStatusAlertsData.CheckName AS NetObjectName
			  FROM APM_ExBbReplicationStatusAlertsData WITH(NOLOCK)
			  INNER JOIN Nodes n WITH(NOLOCK) ON n.NodeID = APM_ExBbReplicationStatusAlertsData.NodeID
			  WHERE APM_ExBbReplicationStatusAlertsData.ID = {0}")
			}.AsReadOnly();
		}

		/// <summary>
		/// Holds the Components query and then the Nodes query. The Nodes query counts node IDs
		/// that host an application or own an API poller with a value to monitor, and UNION makes a
		/// node with both count once. The count is multiplied by CountedFeatureElementFactor, the
		/// complement of the Components multiplier, and a null product becomes 0: 4 nodes with
		/// factor 0.25 give 1. The ON 1=1 join pairs each row with each LicenseInfo row.
		/// </summary>
		public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
		/// <summary>
		/// Eight definitions, fixed after construction.
		/// </summary>
		public override IReadOnlyList<AlertQueryDefinition> AlertQueryDefinitions { get; }
	}
}
