/*
 * Reads Orion servers from the database and maps each row to an OrionServer. Both public methods
 * run the same query through GetServers, which can narrow it to one server id and yields servers
 * lazily while the reader is open. CreateFromReader turns each row into a server and supplies
 * defaults for type and IP values that don't parse.
 */
namespace ValteMex.Orion.HealthPage.WebApi.DataAccess
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Net;
    using ValteMex.Data.SQL;
    using ValteMex.Orion.HealthPage.WebApi.Models;

    using ValteMex.Logging;

    internal class OrionServersRepository : IOrionServersRepository
    {
        /// <summary>
        /// IpAddress prefers the node's address and falls back to the engine's IP. IsStandby is set
        /// when the host is an HA pool member whose type ends in Standby, and IsActive when the
        /// server is an AdditionalWebsite or has an engine row. Column order matters, because
        /// CreateFromReader reads by position.
        /// </summary>
        private const string Query = @"
            SELECT os.OrionServerID as ServerId,
                os.HostName AS ServerName,
                os.ServerType AS ServerType,
                COALESCE(nd.IP_Address, en.IP) AS IpAddress,
                CASE WHEN hapm.HostName IS NOT NULL AND hapm.PoolMemberType LIKE '%Standby' THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END AS IsStandby,
                CASE WHEN os.ServerType = 'AdditionalWebsite' OR en.EngineId IS NOT NULL THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END AS IsActive
                FROM OrionServers os WITH (NOLOCK)
                LEFT JOIN NodesData nd WITH (NOLOCK) ON os.NodeID = nd.NodeID
                LEFT JOIN HA_PoolMembers hapm WITH (NOLOCK) ON hapm.HostName = os.HostName
                LEFT JOIN Engines en WITH (NOLOCK) ON os.HostName = en.ServerName";

        private static readonly Log Log = new Log();

        public OrionServer GetServerById(int id)
        {
            // FirstOrDefault returns null when no row matches. It also ends the enumeration, which
            // disposes the reader and the command.
            return GetServers(id).FirstOrDefault();
        }

        public IEnumerable<OrionServer> GetAllServers()
        {
            return GetServers();
        }

        /// <summary>
        /// As an iterator, this runs nothing until the result is enumerated. The command and reader
        /// then stay open until enumeration ends.
        /// </summary>
        private static IEnumerable<OrionServer> GetServers(int? serverId = null)
        {
            using (var command = SqlHelper.GetTextCommand(Query))
            {
                if (serverId != null)
                {
                    // The filter is appended to the end of Query, after the last join.
                    command.CommandText += " WHERE os.OrionServerID=@ServerId";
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

        private static OrionServer CreateFromReader(IDataReader reader)
        {
            var serverId = DatabaseFunctions.GetInt32(reader, 0);
            var serverName = DatabaseFunctions.GetString(reader, 1);

            OrionServerType serverType;
            var serverTypeValue = DatabaseFunctions.GetString(reader, 2);
            // An unknown type name becomes OrionServerType.Unknown with a warning, rather than
            // failing the row.
            if (!System.Enum.TryParse(serverTypeValue, out serverType))
            {
                serverType = OrionServerType.Unknown;
                Log.WarnFormat("Can't parse Orion server type. Database value is: {0}", serverTypeValue);
            }

            IPAddress ipAddress = null;

            var ipValue = DatabaseFunctions.GetString(reader, 3);
            // An address that is missing or doesn't parse leaves ipAddress null and is only
            // traced.
            if (!IPAddress.TryParse(ipValue, out ipAddress))
            {
                Log.TraceFormat("Can't parse Orion server IP address. Database value is: {0}", ipValue);
            }

            var isStandby = DatabaseFunctions.GetBoolean(reader, 4);
            var isActive = DatabaseFunctions.GetBoolean(reader, 5);

            // The last argument is true when the server is inactive or a standby. For example, an
            // active standby gives true, an active non-standby gives false, and any inactive
            // server gives true.
            return new OrionServer(serverId, serverName, serverType, ipAddress, !isActive || isStandby);
        }
    }
}
