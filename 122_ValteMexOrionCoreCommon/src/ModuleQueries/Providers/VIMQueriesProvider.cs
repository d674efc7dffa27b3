/*
 * Supplies fixed query text for the VIM module: two license element counts and four alert query
 * definitions, covering virtual machines, hosts, datastores and clusters. All are built once in
 * the constructor and exposed as read-only lists. Each count query also receives a display name
 * produced by the injected token substitution wrapper. Each alert definition pairs its object type
 * and prefix with a query that lists alerts and a query that returns one object's name.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.ModuleManager;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
    public class VIMQueriesProvider : ModuleQueriesProviderBase
    {
        /// <summary>
        /// Both dependencies are used only while the lists are built; neither is stored.
        /// </summary>
        public VIMQueriesProvider(IQueryFactory queryFactory, ITokenSubstitutionWrapper tokenSubstitutionWrapper)
        {
            // ISNULL turns the SUM into 0 when no LicenseInfo row has the given LicenseType;
            // otherwise, rows with LicensedElements of 2 and 4 give 6. The third argument is what
            // tokenSubstitutionWrapper.Parse returns for the given token string, evaluated once
            // here.
            ElementCountQueries = new List<ElementCountQuery> {
                queryFactory.CreateElementCountQuery("HostSockets", "SELECT ISNULL(SUM(LicensedElements), 0) AS HostSockets FROM Orion.VIM.LicenseInfo WHERE LicenseType = 'HostSockets'", tokenSubstitutionWrapper.Parse("@{R=VIM.Strings;K=LicenseElementDisplayName_HostSockets;E=xml}")),
                queryFactory.CreateElementCountQuery("PoweredOnVM", "SELECT ISNULL(SUM(LicensedElements), 0) AS PoweredOnVM FROM Orion.VIM.LicenseInfo WHERE LicenseType = 'PoweredOnVM'", tokenSubstitutionWrapper.Parse("@{R=VIM.Strings;K=LicenseElementDisplayName_PoweredOnVM;E=xml}"))
            }.AsReadOnly();

            // These alert queries select a constant 0 as NodeID rather than a node column. Every
            // name query compares the ID with a quoted {0}, so the substituted value is matched as
            // a string literal. As in the other providers, the first argument equals the
            // AlertStatus.ObjectType text and the second is the selected NetObjectPrefix.
            AlertQueryDefinitions = new List<AlertQueryDefinition> {
                queryFactory.CreateAlertQueryDefinition("Virtual Machine", "VVM", @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VVM' as NetObjectPrefix, 0 AS NodeID
        FROM AlertStatus WITH(NOLOCK)
        INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
        INNER JOIN VirtualMachinesView WITH(NOLOCK) ON AlertStatus.ActiveObject = VirtualMachinesView.VirtualMachineID AND AlertStatus.ObjectType = 'Virtual Machine'
        LEFT JOIN Nodes WITH(NOLOCK) ON VirtualMachinesView.VirtualMachineID = Nodes.NodeID AND Nodes.NodeID = 0"
                    , @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.VirtualMachineID AS NetObjectID, o.DisplayName AS NetObjectName
        FROM VirtualMachinesView AS o WITH(NOLOCK)
        WHERE o.VirtualMachineID = '{0}'"),

                queryFactory.CreateAlertQueryDefinition("Virtual Host", "VH", @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VH' as NetObjectPrefix, 0 AS NodeID
        FROM AlertStatus WITH(NOLOCK)
        INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
        INNER JOIN VIM_HostsAlertsView WITH(NOLOCK) ON AlertStatus.ActiveObject = VIM_HostsAlertsView.HostID AND AlertStatus.ObjectType = 'Virtual Host'
        LEFT JOIN Nodes WITH(NOLOCK) ON VIM_HostsAlertsView.HostID = Nodes.NodeID AND Nodes.NodeID = 0"
                    , @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.HostID AS NetObjectID, o.DisplayName AS NetObjectName
        FROM VIM_HostsAlertsView AS o WITH(NOLOCK)
        WHERE o.HostID = '{0}'"),

                queryFactory.CreateAlertQueryDefinition("Virtual Datastore", "VMS", @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VMS' as NetObjectPrefix, 0 AS NodeID
        FROM AlertStatus WITH(NOLOCK)
        INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
        INNER JOIN VIM_DatastoresAlertsView WITH(NOLOCK) ON AlertStatus.ActiveObject = VIM_DatastoresAlertsView.DatastoreID AND AlertStatus.ObjectType = 'Virtual Datastore'
        LEFT JOIN Nodes WITH(NOLOCK) ON VIM_DatastoresAlertsView.DatastoreID = Nodes.NodeID AND Nodes.NodeID = 0"
                    , @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.DatastoreID AS NetObjectID, o.DisplayName AS NetObjectName
        FROM VIM_DatastoresAlertsView AS o WITH(NOLOCK)
        WHERE o.DatastoreID = '{0}'"),

                queryFactory.CreateAlertQueryDefinition("Virtual Cluster", "VMC", @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VMC' as NetObjectPrefix, 0 AS NodeID
        FROM AlertStatus WITH(NOLOCK)
        INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
        INNER JOIN VIM_ClustersAlertsView WITH(NOLOCK) ON AlertStatus.ActiveObject = VIM_ClustersAlertsView.ClusterID AND AlertStatus.ObjectType = 'Virtual Cluster'
        LEFT JOIN Nodes WITH(NOLOCK) ON VIM_ClustersAlertsView.ClusterID = Nodes.NodeID AND Nodes.NodeID = 0"
                    , @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.ClusterID AS NetObjectID, o.DisplayName AS NetObjectName
        FROM VIM_ClustersAlertsView AS o WITH(NOLOCK)
        WHERE o.ClusterID = '{0}'")
            }.AsReadOnly();
        }

        /// <summary>
        /// Holds the two count queries, HostSockets then PoweredOnVM, as a read-only wrapper
        /// assigned once in the constructor.
        /// </summary>
        public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
        /// <summary>
        /// Holds the four alert definitions in the order machine, host, datastore, cluster; callers
        /// cannot add or remove entries through it.
        /// </summary>
        public override IReadOnlyList<AlertQueryDefinition> AlertQueryDefinitions { get; }
    }
}
