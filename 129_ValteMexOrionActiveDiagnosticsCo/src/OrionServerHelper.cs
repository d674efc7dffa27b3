/*
 * Lists the servers registered in the server table and derives OS details for a given server.
 * GetOrionServers streams one OrionServerInfo per row, joining node, high-availability pool and
 * engine tables to fill the IP address and standby flag. CreateFromReader maps the query's columns
 * by position. The OS helpers look up a server's version either in NodesData by caption or
 * remotely over WMI.
 */
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Data.SQL;
using DatabaseFunctions = ValteMex.Data.SQL.DatabaseFunctions;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    /// <summary>
    /// Immutable record of one server row; OrionServerId holds the ServerId column although the
    /// constructor parameter is named engineId.
    /// </summary>
    public sealed class OrionServerInfo
    {
        public readonly int OrionServerId;
        public readonly string ServerName;
        public readonly string ServerType;
        public readonly string IpAddress;
        public readonly bool IsStandby;
        public readonly string SwaVersion;
        public readonly DateTime SwaKeepAlive;

        public OrionServerInfo(int engineId,
            string serverName,
            string serverType,
            string ipAddress,
            string swaVersion,
            DateTime swaKeepAlive,
            bool isStandby = false)
        {
            this.OrionServerId = engineId;
            this.ServerName = serverName;
            this.ServerType = serverType;
            this.IpAddress = ipAddress;
            this.IsStandby = isStandby;
            this.SwaVersion = swaVersion;
            this.SwaKeepAlive = swaKeepAlive;
        }
    }

    public static class OrionServerHelper
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// The IP comes from the linked node and falls back to the engine's IP, and IsStandby is 1
        /// only for a pool member whose type ends in Standby. As an iterator, the method runs the
        /// query on first enumeration and keeps the reader open until enumeration ends or the
        /// enumerator is disposed. A server matching several pool members or engines yields one
        /// record per match.
        /// </summary>
        public static IEnumerable<OrionServerInfo> GetOrionServers()
        {
            var command = SqlHelper.GetTextCommand(@"SELECT os.OrionServerID as ServerId,
                os.HostName AS ServerName,
                os.ServerType AS ServerType,
                COALESCE(nd.IP_Address, en.IP) AS IpAddress,
                os.SWAVersion AS SwaVersion,
                os.SWAKeepAlive AS SwaKeepAlive,
                CASE WHEN hapm.HostName IS NOT NULL AND hapm.PoolMemberType LIKE '%Standby' THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END AS IsStandby
                FROM OrionServers os WITH (NOLOCK)
                LEFT JOIN NodesData nd WITH (NOLOCK) ON os.NodeID = nd.NodeID
                LEFT JOIN HA_PoolMembers hapm WITH (NOLOCK) ON hapm.HostName = os.HostName
                LEFT JOIN Engines en WITH (NOLOCK) ON os.HostName = en.ServerName");

            using (var reader = SqlHelper.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    yield return CreateFromReader(reader);
                }
            }
        }

        public static bool IsPollingEngine(OrionServerInfo serverInfo)
        {
            // Exact, case-sensitive match against three poller types; any other value, including
            // null, is not treated as a polling engine.
            return serverInfo.ServerType == "MainPoller" || serverInfo.ServerType == "AdditionalPoller" || serverInfo.ServerType == "FreePoller";
        }

        public static string GetOsVersionFromNodesData(OrionServerInfo serverInfo)
        {
            string osVersion = null;
            try
            {
                // Matches the server name against NodesData.Caption; a missing row, a NULL value
                // (not a string) or a query failure all end as an empty string.
                using (var command = SqlHelper.GetTextCommand("SELECT MachineType FROM NodesData WHERE Caption = @Caption"))
                {
                    command.Parameters.AddWithValue("@Caption", serverInfo.ServerName);
                    osVersion = SqlHelper.ExecuteScalar(command) as string;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Unable to get version from NodesData ", ex);
            }
            return osVersion ?? string.Empty;
        }

        public static string GetOsVersionFromWmi(OrionServerInfo serverInfo)
        {
            try
            {
                // An empty or missing WMI version falls back to Version 0.0 before the caption and
                // version are mapped to a machine type. The unknown-type marker becomes an empty
                // string, and so do exceptions such as an unparsable version.
                var machineVersion = WmiHelper.GetOsParameter(serverInfo.ServerName, "Version");
                var version = new Version();
                if (!String.IsNullOrEmpty(machineVersion))
                {
                    version = new Version(machineVersion);
                }
                var version2 = NodeDetailHelper.GetWindowsMachineType(WmiHelper.GetOsParameter(serverInfo.ServerName, "Caption"), version);
                if (version2 != NodeDetailHelper.UnknownMachineTypeText)
                {
                    return version2;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Unable to get version using WMI ", ex);
            }

            return string.Empty;
        }

        public static Version GetOsBuildVersion(OrionServerInfo serverInfo)
        {
            var rawBuildVersion = WmiHelper.GetOsParameter(serverInfo.ServerName, "Version");
            Version versionResult;
            // Unlike the other OS helpers, this returns null after logging when the WMI version is
            // missing or unparsable; for example, "10.0.17763" parses to 10.0.17763, while null
            // gives null.
            if (!Version.TryParse(rawBuildVersion, out versionResult))
            {
                Log.ErrorFormat("Unable parse OS version value {0}", rawBuildVersion);
            }
            return versionResult;
        }

        private static OrionServerInfo CreateFromReader(IDataReader reader)
        {
            // The ordinals follow the SELECT list in GetOrionServers, so reordering its columns
            // requires changing these indexes.
            var serverId = DatabaseFunctions.GetInt32(reader, 0);
            var serverName = DatabaseFunctions.GetString(reader, 1);
            var serverType = DatabaseFunctions.GetString(reader, 2);
            var ipAddress = DatabaseFunctions.GetString(reader, 3);
            var SwaVersion = DatabaseFunctions.GetString(reader, 4);
            var swaKeepAlive = DatabaseFunctions.GetDateTime(reader, 5);
            var isStandby = DatabaseFunctions.GetBoolean(reader, 6);

            return new OrionServerInfo(serverId, serverName, serverType, ipAddress, SwaVersion, swaKeepAlive, isStandby);
        }
    }
}
