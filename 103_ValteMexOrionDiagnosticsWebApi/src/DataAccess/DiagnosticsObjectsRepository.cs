/*
 * Runs one query that merges servers and nodes into rows of id, name, type, engine and module
 * details, then filters it by search text, entity id and a type filter. Single lookups and paged
 * searches both build their parameters for this query and differ only in the parameter values and
 * in an appended ORDER BY and paging clause. Rows become DiagnosticsObject values:
 * ModuleVersionHelper decides readiness from the details text, and IOrionServersRepository
 * supplies the server for each row's engine. Each public call opens and disposes its own
 * connection.
 */
using ValteMex.Administration.Contract.Logger;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Diagnostics.WebApi.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ValteMex.Orion.Diagnostics.WebApi.DataAccess
{
    class DiagnosticsObjectsRepository : IDiagnosticsObjectsRepository
    {
        /// <summary>
        /// Server rows come from OrionServers and node rows from Nodes joined through Engines to
        /// their server. A node is named by its Caption or, when that is null, by its IP address.
        /// In the filter, entityId 0 means any id, 'all' keeps every row, 'Node' keeps only nodes,
        /// and any other non-null value keeps every non-node row.
        /// </summary>
        private const string AllDiagElementsQuery = @"SELECT EntityId, EntityName, EntityType, EngineID, ServerDetails FROM (SELECT os.OrionServerID AS EntityId, 
                os.HostName AS EntityName, 
                os.HostName AS EntityName2, 
                os.ServerType as EntityType,
                os.ServerType as EntityType2,
                os.OrionServerID AS EngineID, 
                os.Details AS ServerDetails
                                FROM orion.OrionServers (NOLOCK=true) os
                                LEFT JOIN orion.HA.PoolMembers (NOLOCK=true) hapm ON hapm.HostName = os.HostName
                                LEFT JOIN orion.Engines (NOLOCK=true) en ON os.HostName = en.ServerName
                UNION ALL (
                    SELECT nd.NodeId AS EntityId, 
                    CASE WHEN nd.Caption IS NULL THEN nd.IP_Address ELSE nd.Caption END AS EntityName,
                    CASE WHEN nd.Caption IS NULL THEN nd.IP_Address ELSE nd.Caption END AS EntityName2,
                    'Node' as EntityType,
                    'Node' as EntityType2,
                    nd.EngineID AS EngineID,
                    os.Details AS ServerDetails
                        FROM Orion.Nodes (NOLOCK=true) nd
                        JOIN Orion.Engines (NOLOCK=true) en ON en.EngineID = nd.EngineID
                        JOIN Orion.OrionServers (NOLOCK=true) os ON os.HostName = en.ServerName 
                ))
            WHERE EntityName like @search AND 
            (@entityId = 0 OR EntityId = @entityId) AND                     
            ((@filterType = 'all' AND 1=1) OR 
            (@filterType = 'Node' AND EntityType = 'Node') OR 
            (@filterType IS NOT NULL AND @filterType <> 'Node' AND EntityType <> 'Node'))";

        /// <summary>
        /// Appended after an ORDER BY clause; TOTALROWS adds the unpaged row count to the result.
        /// </summary>
        private const string PagingSuffix = @"
                WITH ROWS @skip to @endtake
                WITH TOTALROWS";

        private readonly ILogger log;
        private readonly IModuleVersionHelper moduleVersionHelper;
        private readonly IOrionServersRepository serversRepository;

        /// <summary>
        /// A null moduleVersionHelper throws at once; the logger is created for this class's own
        /// type.
        /// </summary>
        public DiagnosticsObjectsRepository(IModuleVersionHelper moduleVersionHelper, Func<Type, ILogger> loggerFactory, IOrionServersRepository serversRepository)
        {
            this.log = loggerFactory(GetType());
            this.moduleVersionHelper = moduleVersionHelper ?? throw new ArgumentNullException("moduleVersionHelper");
            this.serversRepository = serversRepository;
        }

        /// <summary>
        /// Lazy, so each id runs its own query only when enumeration reaches it, and an id with no
        /// match throws KeyNotFoundException at that point.
        /// </summary>
        public IEnumerable<DiagnosticsObject> GetDiagnosticsObjectsByIds(IEnumerable<DiagnosticsObjectId> ids)
        {
            foreach (var diagnosticsObjectId in ids)
            {
                yield return GetDiagnosticsObjectById(diagnosticsObjectId);
            }
        }

        public DiagnosticsObject GetDiagnosticsObjectById(DiagnosticsObjectId id)
        {
            // A new factory and connection are created for this one query and disposed when it
            // returns or throws.
            using (var proxyFactory = new SwisConnectionProxyFactory())
            using (var proxy = proxyFactory.CreateSwisConnection())
            {
                var parameters = new Dictionary<string, object>();

                // Every type other than Node maps to "Server", which the query's last filter
                // branch treats as any non-node row.
                var typeString = (id.Type == DiagnosticsObjectType.Node) ? "Node" : "Server";
                parameters.Add("filterType", typeString);
                // Id must be numeric or int.Parse throws FormatException; a nonzero id limits the
                // query to that entity.
                parameters.Add("entityId", int.Parse(id.Id));
                // The pattern "%%" matches any non-null name, so the search term does not narrow a
                // lookup by id.
                parameters.Add("search", "%%");

                DataTable table = proxy.Query(AllDiagElementsQuery, parameters);

                if (table.Rows.Count == 0)
                {
                    throw new KeyNotFoundException($"Could not find a Diagnostics object of type: {id.Type} with id: {id.Id}");
                }

                // Rows whose type does not parse are skipped by the converter, so if every row is
                // skipped, First throws InvalidOperationException.
                return CreateDiagObjectFromDataRow(table).First();
            }
        }

        public DiagnosticsObjectResponse GetDiagnosticsObjects(PagingParameters pagingParameters)
        {
            // The row range is inclusive and starts one past the skipped rows: skip 20 with top 10
            // gives rows 21 to 30. An entityId of 0 turns off the id filter.
            var parameters = new Dictionary<string, object>
                {
                    { "search", $"%{pagingParameters.searchTerm}%" },
                    { "skip", pagingParameters.skip + 1 },
                    { "endtake", pagingParameters.skip + pagingParameters.top },
                    { "entityId", 0},
                };

            // Both boxes checked and neither box checked give the same result, "all"; otherwise
            // the one checked box picks the filter.
            if ((pagingParameters.filters.filterType.checkboxes.server.@checked && pagingParameters.filters.filterType.checkboxes.node.@checked) ||
                (!pagingParameters.filters.filterType.checkboxes.server.@checked && !pagingParameters.filters.filterType.checkboxes.node.@checked))
            {
                parameters.Add("filterType", "all");
            }
            else if (pagingParameters.filters.filterType.checkboxes.node.@checked)
            {
                parameters.Add("filterType", "Node");
            }
            else if (pagingParameters.filters.filterType.checkboxes.server.@checked)
            {
                parameters.Add("filterType", "Server");
            }

            // Column and direction are picked from fixed literals by comparison, so the incoming
            // text never enters the query. Any sortBy id other than "name" sorts by type, and only
            // "desc" in any letter case sorts descending.
            var sortColumn = pagingParameters.sorting.sortBy.id == "name" ? "EntityName" : "EntityType";
            var sortDirection = string.Equals(pagingParameters.sorting.direction, "desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
            // Sort by type, then by Id to break ties.
            var sortString = (pagingParameters.sorting.sortBy.id == "name")
                ? $"{sortColumn} {sortDirection}"
                : $"{sortColumn} {sortDirection}, EntityId";
            // Despite its name, this variable holds the ORDER BY and paging text that is appended
            // to the query.
            var table = $"ORDER BY {sortString} " + PagingSuffix;

            using (var proxyFactory = new SwisConnectionProxyFactory())
            using (var proxy = proxyFactory.CreateSwisConnection())
            {
                var queryWithPaging = AllDiagElementsQuery + " " + table;
                var dataTable = proxy.Query(queryWithPaging, parameters);
                // Gets the unpaged total from the table's TotalRows extended property.
                var totalRows = int.Parse(dataTable.ExtendedProperties["TotalRows"].ToString());

                // Rows are converted only when the response's sequence is enumerated; the
                // DataTable is already filled, so that happens without the connection disposed
                // here.
                return new DiagnosticsObjectResponse(CreateDiagObjectFromDataRow(dataTable), totalRows);
            }
        }


        /// <summary>
        /// Lazy: each row is converted as it is enumerated, and each enumeration queries the server
        /// repository again for every row.
        /// </summary>
        private IEnumerable<DiagnosticsObject> CreateDiagObjectFromDataRow(DataTable datatable)
        {
            foreach (DataRow row in datatable.Rows)
            {
                int id = int.Parse(row["EntityId"].ToString());
                string name = row["EntityName"].ToString();
                bool isDowReady = IsDowReady(row["ServerDetails"].ToString());
                var engineID = int.Parse(row["EngineID"].ToString());

                string typeString = row["EntityType"].ToString();
                // Unlike OrionServersRepository, an unparseable type here drops the row after a
                // warning instead of returning it as Unknown.
                if ( !Enum.TryParse(typeString, out DiagnosticsObjectType entityType))
                {
                    entityType = DiagnosticsObjectType.Unknown;
                    log.WarnFormat("Can't parse Orion server type. Database value is: {0}", typeString);
                    continue;
                }

                var diagId = new DiagnosticsObjectId(entityType, id.ToString());

                // For server rows EngineID is the server's own id, so GetServerById returns that
                // same server.
                yield return new DiagnosticsObject(diagId, name, isDowReady, serversRepository.GetServerById(engineID));
            }
        }

        /// <summary>
        /// Details that cannot be parsed become an empty module list, which yields false.
        /// </summary>
        private bool IsDowReady(string moduleInfo)
        {
            return moduleVersionHelper.IsDoWReady(moduleVersionHelper.ParseModuleInfo(moduleInfo));
        }
    }
}
