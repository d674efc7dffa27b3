namespace ValteMex.Orion.Core.Common.ModuleQueries.Queries
{
    public static class APM
    {
        public const string APMComponents = @"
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
			";

        public const string APMNodes = @"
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
			";

        public const string NodeWarrantyTriggeredAlerts = @"SELECT
        Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID
        FROM AlertStatus WITH(NOLOCK)
        INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Node Warranty'
        INNER JOIN [AssetInventory_NodeAlertData] WITH(NOLOCK) ON [AssetInventory_NodeAlertData].NodeID=AlertStatus.ActiveObject
        INNER JOIN Nodes WITH(NOLOCK) ON [AssetInventory_NodeAlertData].NodeID=Nodes.NodeID";

        public const string NodeWarrantyActiveObjectInfo = @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, n.NodeID AS NetObjectID, n.Caption AS NetObjectName
        FROM [AssetInventory_NodeAlertData] ai WITH(NOLOCK)
        INNER JOIN Nodes n WITH(NOLOCK) ON ai.NodeID=n.NodeID
        WHERE ai.NodeID = {0}";

        public const string WindowsScheduledTasksTriggeredAlerts = @"SELECT APM_WstmBbTaskAlertsData.ID AS ActiveNetObject, 'ABTT' as NetObjectPrefix, Nodes.NodeID AS NodeID
				  FROM AlertStatus WITH(NOLOCK)
				  INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'APM: Windows Scheduled Tasks'
				  INNER JOIN APM_WstmBbTaskAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = APM_WstmBbTaskAlertsData.ID
				  INNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = APM_WstmBbTaskAlertsData.NodeID";

        public const string WindowsScheduledTasksActiveObjectInfo = @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, APM_WstmBbTaskAlertsData.ID AS NetObjectID, 'Scheduled Task' AS NetObjectName
				  FROM APM_WstmBbTaskAlertsData WITH(NOLOCK)
				  INNER JOIN Nodes n WITH(NOLOCK) ON n.NodeID = APM_WstmBbTaskAlertsData.NodeID
				  WHERE APM_WstmBbTaskAlertsData.ID = {0}";

        public static class AppInsightForExchange
        {
            public const string MailboxesTriggeredAlerts = @"SELECT data.ID AS ActiveNetObject, 'ABXMB' as NetObjectPrefix, Nodes.NodeID AS NodeID
			FROM AlertStatus WITH(NOLOCK)
			INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'AppInsight for Exchange: Mailboxes'
			INNER JOIN APM_ExBbMailboxAlertsData  AS data WITH(NOLOCK) ON AlertStatus.ActiveObject = data.ID
			INNER JOIN APM_ExBBCurrentMailboxDatabaseCopies AS dc ON dc.DatabaseID = data.DatabaseID  AND dc.IsActive = 1
			INNER JOIN APM_Application AS a ON a.ID = dc.ApplicationID
			INNER JOIN Nodes ON Nodes.NodeID = a.NodeID";

            public const string MailboxesActiveObjectInfo = @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, data.ID  AS NetObjectID, 'Mailbox' AS NetObjectName
			FROM APM_ExBbMailboxAlertsData  AS data WITH(NOLOCK)
			INNER JOIN APM_ExBBCurrentMailboxDatabaseCopies AS dc ON dc.DatabaseID = data.DatabaseID  AND dc.IsActive = 1
			INNER JOIN APM_Application AS a ON a.ID = dc.ApplicationID
			INNER JOIN Nodes AS n ON n.NodeID = a.NodeID
			WHERE data.ID = {0}";

            public const string ReplicationStatusTriggeredAlerts = @"SELECT APM_ExBbReplicationStatusAlertsData.ID AS ActiveNetObject, 'ABXR' as NetObjectPrefix, Nodes.NodeID AS NodeID
			  FROM AlertStatus WITH(NOLOCK)
			  INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'AppInsight for Exchange: Replication Status'
			  INNER JOIN APM_ExBbReplicationStatusAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = APM_ExBbReplicationStatusAlertsData.ID
			  INNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = APM_ExBbReplicationStatusAlertsData.NodeID";

            public const string ReplicationStatusActiveObjectInfo = @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, APM_ExBbReplicationStatusAlertsData.ID AS NetObjectID, APM_ExBbReplicationStatusAlertsData.CheckName AS NetObjectName
			  FROM APM_ExBbReplicationStatusAlertsData WITH(NOLOCK)
			  INNER JOIN Nodes n WITH(NOLOCK) ON n.NodeID = APM_ExBbReplicationStatusAlertsData.NodeID
			  WHERE APM_ExBbReplicationStatusAlertsData.ID = {0}";
        }

        public static class AppInsightForSql
        {
            public const string DatabaseTriggeredAlerts = @"SELECT APM_SqlBbDatabaseAlertsData.DatabaseID AS ActiveNetObject, 'ABSD' as NetObjectPrefix, Nodes.NodeID AS NodeID
              FROM AlertStatus WITH(NOLOCK)
              INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'AppInsight for SQL: Database'
              INNER JOIN APM_SqlBbDatabaseAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = APM_SqlBbDatabaseAlertsData.DatabaseID
              INNER JOIN APM_SqlBbApplicationAlertsData WITH(NOLOCK) ON APM_SqlBbDatabaseAlertsData.ApplicationID = APM_SqlBbApplicationAlertsData.ApplicationID
              INNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = APM_SqlBbDatabaseAlertsData.NodeID";

            public const string DatabaseActiveObjectInfo = @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, APM_SqlBbDatabaseAlertsData.DatabaseID AS NetObjectID, APM_SqlBbDatabaseAlertsData.DatabaseName AS NetObjectName
              FROM APM_SqlBbDatabaseAlertsData WITH(NOLOCK)
              INNER JOIN Nodes n WITH(NOLOCK) ON n.NodeID = APM_SqlBbDatabaseAlertsData.NodeID
              WHERE APM_SqlBbDatabaseAlertsData.DatabaseID = {0}";

            public const string DatabaseFileTriggeredAlerts = @"SELECT APM_SqlBbDatabaseFileAlertsData.ID AS ActiveNetObject, 'ABSF' as NetObjectPrefix, Nodes.NodeID AS NodeID
			  FROM AlertStatus WITH(NOLOCK)
			  INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'AppInsight for SQL: Database File'
			  INNER JOIN APM_SqlBbDatabaseFileAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = APM_SqlBbDatabaseFileAlertsData.ID
			  INNER JOIN APM_SqlBbApplicationAlertsData WITH(NOLOCK) ON APM_SqlBbDatabaseFileAlertsData.ApplicationID = APM_SqlBbApplicationAlertsData.ApplicationID
			  INNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = APM_SqlBbDatabaseFileAlertsData.NodeID";

            public const string DatabaseFileActiveObjectInfo = @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, APM_SqlBbDatabaseFileAlertsData.ID AS NetObjectID, APM_SqlBbDatabaseFileAlertsData.[FileName] AS NetObjectName
			  FROM APM_SqlBbDatabaseFileAlertsData WITH(NOLOCK)
			  INNER JOIN Nodes n WITH(NOLOCK) ON n.NodeID = APM_SqlBbDatabaseFileAlertsData.NodeID
			  WHERE APM_SqlBbDatabaseFileAlertsData.ID = {0}";

            public const string JobInfoTriggeredAlerts = @"SELECT APM_SqlBbJobAlertsData.ID AS ActiveNetObject, 'ABSJ' as NetObjectPrefix, Nodes.NodeID AS NodeID
			  FROM AlertStatus WITH(NOLOCK)
			  INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'AppInsight for SQL: Job Info'
			  INNER JOIN APM_SqlBbJobAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = APM_SqlBbJobAlertsData.ID
			  INNER JOIN APM_SqlBbApplicationAlertsData WITH(NOLOCK) ON APM_SqlBbJobAlertsData.ApplicationID = APM_SqlBbApplicationAlertsData.ApplicationID
			  INNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = APM_SqlBbJobAlertsData.NodeID";

            public const string JobInfoActiveObjectInfo = @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, APM_SqlBbJobAlertsData.ID AS NetObjectID, APM_SqlBbJobAlertsData.Name AS NetObjectName
			  FROM APM_SqlBbJobAlertsData WITH(NOLOCK)
			  INNER JOIN Nodes n WITH(NOLOCK) ON n.NodeID = APM_SqlBbJobAlertsData.NodeID
			  WHERE APM_SqlBbJobAlertsData.ID = {0}";

            public const string ExpensiveQueriesInfoTriggeredAlerts = @"SELECT APM_SqlBbQueryAlertsData.ID AS ActiveNetObject, 'ABSQ' as NetObjectPrefix, Nodes.NodeID AS NodeID
				  FROM AlertStatus WITH(NOLOCK)
				  INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'AppInsight for SQL: Expensive Queries Info'
				  INNER JOIN APM_SqlBbQueryAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = APM_SqlBbQueryAlertsData.ID
				  INNER JOIN APM_SqlBbApplicationAlertsData WITH(NOLOCK) ON APM_SqlBbQueryAlertsData.ApplicationID = APM_SqlBbApplicationAlertsData.ApplicationID
				  INNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = APM_SqlBbQueryAlertsData.NodeID";

            public const string ExpensiveQueriesInfoActiveObjectInfo = @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, APM_SqlBbQueryAlertsData.ID AS NetObjectID, 'SQL Query' AS NetObjectName
				  FROM APM_SqlBbQueryAlertsData WITH(NOLOCK)
				  INNER JOIN Nodes n WITH(NOLOCK) ON n.NodeID = APM_SqlBbQueryAlertsData.NodeID
				  WHERE APM_SqlBbQueryAlertsData.ID = {0}";
        }
    }

    public static class DPA
    {
        public const string ValidateUpdateNotification = @"SELECT COUNT(dpaServer.DpaServerId) > 0 as cnt FROM Orion.DPA.DpaServer dpaServer WHERE dpaServer.RemoteSwis.InstanceSiteId IS NOT NULL";
    }

    public static class DPI
    {
        public const string QoEApplicationTriggeredAlerts = @"SELECT DPI_AlertApplicationsInfo.ApplicationID AS ActiveNetObject, 'DPA' as NetObjectPrefix, Nodes.NodeID AS NodeID
				FROM AlertStatus WITH(NOLOCK)
				INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'QoE Application'
				INNER JOIN DPI_AlertApplicationsInfo WITH(NOLOCK) ON AlertStatus.ActiveObject = DPI_AlertApplicationsInfo.ApplicationID
				INNER JOIN DPI_ApplicationAssignments WITH(NOLOCK) ON DPI_AlertApplicationsInfo.ApplicationID = DPI_ApplicationAssignments.ApplicationID
				LEFT JOIN Nodes WITH(NOLOCK) ON DPI_ApplicationAssignments.NodeID = Nodes.NodeID AND Nodes.NodeID = 0";

        public const string QoEApplicationActiveObjectInfo = @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, DPI_AlertApplicationsInfo.ApplicationID AS NetObjectID, DPI_AlertApplicationsInfo.Name AS NetObjectName
				FROM DPI_AlertApplicationsInfo WITH(NOLOCK)
				LEFT JOIN Nodes n WITH(NOLOCK) ON n.NodeID = 0
				WHERE DPI_AlertApplicationsInfo.ApplicationID = {0}";

        public const string QoEApplicationPerNodeTriggeredAlerts = @"SELECT Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, DPI_AlertApplicationAssignmentInfo.NodeID AS NodeID
				FROM AlertStatus WITH(NOLOCK)
				INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID AND AlertStatus.ObjectType = 'QoE Application (per node)'
				INNER JOIN DPI_AlertApplicationAssignmentInfo WITH(NOLOCK) ON AlertStatus.ActiveObject = DPI_AlertApplicationAssignmentInfo.ApplicationNodeID
				INNER JOIN Nodes WITH(NOLOCK) ON Nodes.NodeID = DPI_AlertApplicationAssignmentInfo.NodeID";

        public const string QoEApplicationPerNodeActiveObjectInfo = @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, DPI_AlertApplicationAssignmentInfo.NodeID AS NetObjectID, n.Caption AS NetObjectName
				FROM DPI_AlertApplicationAssignmentInfo WITH(NOLOCK)
				INNER JOIN Nodes n WITH(NOLOCK) ON n.NodeID = DPI_AlertApplicationAssignmentInfo.NodeID
				WHERE DPI_AlertApplicationAssignmentInfo.ApplicationNodeID = '{0}'";
    }

    public static class EOC
    {
        public const string OrionSite = @"SELECT COUNT(1) AS OrionSite FROM Orion.EOC.Sites";
    }

    public static class IPAM
    {
        public const string IPAMIPAddresses = @"SELECT COUNT(ipNodeId) AS  IpNodeCount FROM IPAM.IPNode AS N INNER JOIN (SELECT DISTINCT GroupId, GroupType, AddressN, AddressEnd FROM IPAM.GroupReport) AS G ON N.SubnetId = G.GroupId AND (G.GroupType != 8 OR N.IPAddressN NOT IN (G.AddressN, G.AddressEnd)) WHERE G.GroupType IN (8, 512) AND G.GroupId != 1 AND N.Status != 2";

        public const string IPAMNetworksTriggeredAlerts = @"SELECT Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID
        FROM AlertStatus WITH(NOLOCK)
        INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType = 'IPAM Networks'
        LEFT JOIN IPAM_GroupReportView WITH(NOLOCK) ON AlertStatus.ActiveObject = IPAM_GroupReportView.GroupID
        LEFT JOIN Nodes WITH(NOLOCK) ON IPAM_GroupReportView.NodeID = Nodes.NodeID";

        public const string IPAMNetworksActiveObjectInfo = @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, n.NodeID AS NetObjectID, i.FriendlyName AS NetObjectName
        FROM IPAM_GroupReportView AS i WITH(NOLOCK)
        LEFT JOIN Nodes AS n WITH(NOLOCK) ON (n.NodeID = i.NodeID)
        WHERE i.GroupId = '{0}'";

        public const string IPAMIPAddressConflictTriggeredAlerts = @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'IPAMN' as NetObjectPrefix, 0 AS NodeID
        FROM AlertStatus WITH(NOLOCK)
        INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='IPAM IPAddress Conflict'
        INNER JOIN IPAM_IPConflict WITH(NOLOCK) ON IPAM_IPConflict.IPNodeId=AlertStatus.ActiveObject
        LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0";

        public const string IPAMIPAddressConflictActiveObjectInfo = @"SELECT 0 AS NodeID, '' AS NodeName, o.IPNodeId AS NetObjectID, o.IPAddress AS NetObjectName
        FROM IPAM_IPConflict AS o WITH(NOLOCK)
        WHERE o.IPNodeId = '{0}'";

        public const string IPAMDHCPScopesOverlappingTriggeredAlerts = @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, '' as NetObjectPrefix, 0 AS NodeID
        FROM AlertStatus WITH(NOLOCK)
        INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='IPAM DHCPScopes Overlapping'
        INNER JOIN IPAM_DHCPScopeOverlapping WITH(NOLOCK) ON IPAM_DHCPScopeOverlapping.ScopeId=AlertStatus.ActiveObject
        LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0";

        public const string IPAMDHCPScopesOverlappingActiveObjectInfo = @"SELECT 0 AS NodeID, '' AS NodeName, 0 AS NetObjectID, o.FriendlyName AS NetObjectName
        FROM IPAM_DHCPScopeOverlapping AS o WITH(NOLOCK)
        WHERE o.ScopeId = '{0}'";
    }

    public static class NCM
    {
        public const string NCMNodes = @"SELECT COUNT(1) as NCMNodes FROM NCM.NodeProperties";
    }

    public static class NPM
    {
        public const string Interfaces = @"SELECT COUNT(InterfaceID) AS Interfaces FROM Orion.NPM.Interfaces WHERE InterfaceSubType IN (0,1,2,4)";
    }

    public static class NTA
    {
        public const string NetflowSources = @"SELECT COUNT(EntityID) AS Sources FROM Orion.Netflow.InterfaceSourcesManagement WHERE EntityType in ('Orion.NPM.Interfaces', 'Orion.NTA.LocalProbe')";
    }

    public static class NetPath
    {
        public const string Paths = @"SELECT COUNT(PathID) AS Paths FROM Orion.NetPath.Paths";
    }

    public static class OLM
    {
        public const string OLMNodes = @"SELECT COUNT(DISTINCT o.NodeID) AS Nodes
                 FROM Orion.OLM.MessageSources AS o
                 INNER JOIN Orion.Nodes AS n ON n.NodeID = o.NodeID
                 LEFT JOIN Orion.NodeSettings AS ns ON ns.NodeID = o.NodeID AND ns.SettingName = 'OLM.MonitorNode'
                 WHERE ns.SettingValue != '0' OR ns.SettingValue IS NULL";
    }

    public static class PM
    {
        public const string Servers = @"SELECT COUNT(PollerID) AS Servers FROM Orion.Pollers WHERE PollerType='N.SCM.WindowsConfig.WMI'";
    }

    public static class SCM
    {
        public const string SCMNodeConfigs = @"SELECT COUNT(*) AS SCMNodes FROM Orion.SCM.ServerConfiguration WHERE Enabled = 1";
    }

    public static class SEUM
    {
        public const string SEUMMaxTransactions = @"SELECT COUNT(TransactionID) AS Transactions FROM Orion.SEUM.Transactions";

        public const string TransactionTriggeredAlerts = @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'T' as NetObjectPrefix, Nodes.NodeID AS NodeID
                FROM AlertStatus WITH(NOLOCK)
                INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
                INNER JOIN SEUM_TransactionsAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = SEUM_TransactionsAlertsData.TransactionId AND AlertStatus.ObjectType = 'Transaction'
                LEFT JOIN Nodes WITH(NOLOCK) ON SEUM_TransactionsAlertsData.TransactionId = Nodes.NodeID AND Nodes.NodeID = 0";

        public const string TransactionActiveObjectInfo = @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.TransactionId AS NetObjectID, o.Name AS NetObjectName
                FROM SEUM_TransactionsAlertsData AS o WITH(NOLOCK)
                WHERE o.TransactionId = '{0}'";

        public const string StepTriggeredAlerts = @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'TS' as NetObjectPrefix, Nodes.NodeID AS NodeID
                FROM AlertStatus WITH(NOLOCK)
                INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
                INNER JOIN SEUM_TransactionStepsAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = SEUM_TransactionStepsAlertsData.TransactionStepId AND AlertStatus.ObjectType = 'Step'
                LEFT JOIN Nodes WITH(NOLOCK) ON SEUM_TransactionStepsAlertsData.TransactionStepId = Nodes.NodeID AND Nodes.NodeID = 0";

        public const string StepActiveObjectInfo = @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.TransactionStepId AS NetObjectID, o.Name AS NetObjectName
                FROM SEUM_TransactionStepsAlertsData AS o WITH(NOLOCK)
                WHERE o.TransactionStepId = '{0}'";

        public const string LocationTriggeredAlerts = @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'L' as NetObjectPrefix, Nodes.NodeID AS NodeID
                FROM AlertStatus WITH(NOLOCK)
                INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
                INNER JOIN SEUM_AgentsAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = SEUM_AgentsAlertsData.LocationId AND AlertStatus.ObjectType = 'Location'
                LEFT JOIN Nodes WITH(NOLOCK) ON SEUM_AgentsAlertsData.LocationId = Nodes.NodeID AND Nodes.NodeID = 0";

        public const string LocationActiveObjectInfo = @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.LocationId AS NetObjectID, o.Name AS NetObjectName
                FROM SEUM_AgentsAlertsData AS o WITH(NOLOCK)
                WHERE o.LocationId = '{0}'";

        public const string StepRequestTriggeredAlerts = @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'TSR' as NetObjectPrefix, Nodes.NodeID AS NodeID
                FROM AlertStatus WITH(NOLOCK)
                INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
                INNER JOIN SEUM_TransactionStepRequestsAlertsData WITH(NOLOCK) ON AlertStatus.ActiveObject = SEUM_TransactionStepRequestsAlertsData.TransactionStepRequestId AND AlertStatus.ObjectType = 'Step Request'
                LEFT JOIN Nodes WITH(NOLOCK) ON SEUM_TransactionStepRequestsAlertsData.TransactionStepRequestId = Nodes.NodeID AND Nodes.NodeID = 0";

        public const string StepRequestActiveObjectInfo = @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.TransactionStepRequestId AS NetObjectID, o.StepFullName AS NetObjectName
                FROM SEUM_TransactionStepRequestsAlertsData AS o WITH(NOLOCK)
                WHERE o.TransactionStepRequestId = '{0}'";
    }
}
