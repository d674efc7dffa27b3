/*
 * Loads Orion servers by running one SQL query that joins each server to its node, HA pool
 * membership and engine, optionally narrowed to one server id. Each row is read by column position
 * into an OrionServer. The readiness flag comes from ModuleVersionHelper working on the Details
 * column. Results are streamed, so the command and reader stay open until enumeration ends or is
 * disposed.
 */
using ValteMex.Administration.Contract.Logger;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Diagnostics.WebApi.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;

namespace ValteMex.Orion.Diagnostics.WebApi.DataAccess
{
    class OrionServersRepository : IOrionServersRepository
    {
        /// <summary>
        /// Column order is fixed: CreateFromReader reads columns 0 to 6 by position, so reordering
        /// them here breaks the mapping. IsStandby is set for pool members whose type ends in
        /// "Standby"; IsActive is set for AdditionalWebsite servers or servers with a matching
        /// engine row. IpAddress prefers the node's address over the engine's.
        /// </summary>
        private const string Query = @"
            SELECT os.OrionServerID as ServerId,
                os.HostName AS ServerName,
                os.ServerType AS ServerType,
                COALESCE(nd.IP_Address, en.IP) AS IpAddress,
                CASE WHEN hapm.HostName IS NOT NULL AND hapm.PoolMemberType LIKE '%Standby' THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END AS IsStandby,
                CASE WHEN os.ServerType = 'AdditionalWebsite' OR en.EngineId IS NOT NULL THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END AS IsActive,
                os.Details AS Details
                FROM OrionServers os WITH (NOLOCK)
                LEFT JOIN NodesData nd WITH (NOLOCK) ON os.NodeID = nd.NodeID
                LEFT JOIN HA_PoolMembers hapm WITH (NOLOCK) ON hapm.HostName = os.HostName
                LEFT JOIN Engines en WITH (NOLOCK) ON os.HostName = en.ServerName";


        private readonly ILogger log;
        private readonly IModuleVersionHelper moduleVersionHelper;

        public OrionServersRepository(IModuleVersionHelper moduleVersionHelper, Func<Type, ILogger> loggerFactory)
        {
            this.log = loggerFactory(GetType());
            this.moduleVersionHelper = moduleVersionHelper ?? throw new ArgumentNullException("moduleVersionHelper");
        }

        /// <summary>
        /// FirstOrDefault stops after one row and disposes the iterator, which closes the reader;
        /// it returns null when the id matches nothing.
        /// </summary>
        public OrionServer GetServerById(int id)
        {
            return GetServers(id).FirstOrDefault();
        }

        public IEnumerable<OrionServer> GetAllServers()
        {
            return GetServers();
        }

        /// <summary>
        /// An iterator, so no query runs until the first MoveNext; a null serverId returns every
        /// server.
        /// </summary>
        private IEnumerable<OrionServer> GetServers(int? serverId = null)
        {
            using (var command = SqlHelper.GetTextCommand(Query))
            {
                if (serverId != null)
                {
                    // Query ends without a WHERE clause, so appending one here is valid; the id is
                    // passed as a parameter.
                    command.CommandText += $" WHERE os.OrionServerID=@ServerId";
                    command.Parameters.AddWithValue("@ServerId", serverId);
                }

                using (var reader = SqlHelper.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        yield return CreateFromReader(reader);
                    }
                }
            }
        }

        /// <summary>
        /// Reads columns by position; an unparseable server type is logged and kept as Unknown, so
        /// the row is still returned.
        /// </summary>
        private OrionServer CreateFromReader(IDataReader reader)
        {
            int serverId = DatabaseFunctions.GetInt32(reader, 0);
            string serverName = DatabaseFunctions.GetString(reader, 1);

            string serverTypeString = DatabaseFunctions.GetString(reader, 2);
            if (!Enum.TryParse(serverTypeString, out OrionServerType serverType))
            {
                serverType = OrionServerType.Unknown;
                log.WarnFormat("Can't parse Orion server type. Database value is: {0}", serverTypeString);
            }

            IPAddress serverIpAddress;
            var ipString = DatabaseFunctions.GetString(reader, 3);
            // On failure TryParse leaves serverIpAddress null, and the server is still built,
            // logged only at trace level.
            if (!IPAddress.TryParse(ipString, out serverIpAddress))
            {
                log.TraceFormat("Can't parse Orion server IP address. Database value is: {0}", ipString);
            }

            bool isActive = DatabaseFunctions.GetBoolean(reader, 5);
            bool isStandby = DatabaseFunctions.GetBoolean(reader, 4);
            bool isDowReady = IsDowReady(DatabaseFunctions.GetString(reader, 6));

            // The fifth argument is false only for a standby member that is not active, for
            // example a standby pool member with no engine row that is not an AdditionalWebsite.
            return new OrionServer(serverId, serverName, serverType, serverIpAddress, !isStandby || isActive, isDowReady);
        }

        /// <summary>
        /// Unparseable details become an empty module list, which yields false.
        /// </summary>
        private bool IsDowReady(string moduleInfo)
        {
            return moduleVersionHelper.IsDoWReady(moduleVersionHelper.ParseModuleInfo(moduleInfo));
        }
    }
}
