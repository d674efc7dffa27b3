/*
 * Reads Orion server records from the database and looks up their operating system details.
 * GetOrionServers streams one OrionServerInfo per OrionServers row, taking the IP from the node or
 * engine and flagging standby pool members. The other methods take such an info and use its
 * ServerName to query OS data either from NodesData or through WMI. The two OS string lookups log
 * failures and return an empty string instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Core.Helpers;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Core
{
    internal static class OrionServerHelper
    {
        private static readonly Log Log = new Log();

        public static IEnumerable<OrionServerInfo> GetOrionServers()
        {
            // IpAddress prefers the node's address and falls back to the engine's IP; IsStandby is
            // 1 only for servers listed in HA_PoolMembers whose member type ends in Standby.
            var command = SqlHelper.GetTextCommand("SELECT os.OrionServerID as ServerId,\r\n                os.HostName AS ServerName,\r\n                os.ServerType AS ServerType,\r\n                COALESCE(nd.IP_Address, en.IP) AS IpAddress,\r\n                CASE WHEN hapm.HostName IS NOT NULL AND hapm.PoolMemberType LIKE '%Standby' THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END AS IsStandby\r\n                FROM OrionServers os WITH (NOLOCK)\r\n                LEFT JOIN NodesData nd WITH (NOLOCK) ON os.NodeID = nd.NodeID\r\n                LEFT JOIN HA_PoolMembers hapm WITH (NOLOCK) ON hapm.HostName = os.HostName\r\n                LEFT JOIN Engines en WITH (NOLOCK) ON os.HostName = en.ServerName");
            // The iterator is lazy: the query runs on the first MoveNext, and the reader stays
            // open until enumeration ends or the enumerator is disposed.
            using (var reader = SqlHelper.ExecuteReader(command))
            {
                while (reader.Read())
                    yield return CreateFromReader(reader);
            }
        }

        /// <summary>
        /// Only these three server types count as polling engines; the comparison is exact and
        /// case-sensitive.
        /// </summary>
        public static bool IsPollingEngine(OrionServerInfo serverInfo)
        {
            return new [] {
                "MainPoller",
                "AdditionalPoller",
                "FreePoller"
            }.Contains(serverInfo.ServerType);
        }

        public static string GetOsVersionFromNodesData(OrionServerInfo serverInfo)
        {
            string ver = null;
            try
            {
                // Matches the server by node Caption rather than host name; a missing row or a
                // non-string value yields null, which is returned as an empty string.
                using (var command = SqlHelper.GetTextCommand("SELECT MachineType FROM NodesData WHERE Caption = @Caption"))
                {
                    command.Parameters.AddWithValue("@Caption", serverInfo.ServerName);
                    ver = SqlHelper.ExecuteScalar(command) as string;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Unable to get version from NodesData ", ex);
            }

            return ver ?? string.Empty;
        }

        public static string GetOsVersionFromWmi(OrionServerInfo serverInfo)
        {
            try
            {
                string value = WmiHelper.GetOsParameter(serverInfo.ServerName, "Version");
                // An empty or missing version string leaves the default Version 0.0 to pass on.
                Version version = new Version();
                if (!string.IsNullOrEmpty(value))
                {
                    version = new Version(value);
                }
                string result = NodeDetailHelper.GetWindowsMachineType(WmiHelper.GetOsParameter(serverInfo.ServerName, "Caption"), version);
                // An unknown machine type is handled like a failure and yields an empty string.
                if (result != NodeDetailHelper.UnknownMachineTypeText)
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Unable to get version using WMI ", ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Unlike the other lookups, WMI errors are not caught here; an unparseable value is logged
        /// and null is returned, because TryParse sets its out value to null on failure.
        /// </summary>
        public static Version GetOsBuildVersion(OrionServerInfo serverInfo)
        {
            string stringValue = WmiHelper.GetOsParameter(serverInfo.ServerName, "Version");
            Version version;
            if (!Version.TryParse(stringValue, out version))
            {
                Log.ErrorFormat("Unable parse OS version value {0}", stringValue);
            }
            return version;
        }

        /// <summary>
        /// Column positions must match the SELECT column order in GetOrionServers.
        /// </summary>
        private static OrionServerInfo CreateFromReader(IDataReader reader)
        {
            int serverId = DatabaseFunctions.GetInt32(reader, 0);
            string serverName = DatabaseFunctions.GetString(reader, 1);
            string serverType = DatabaseFunctions.GetString(reader, 2);
            string ipAddress = DatabaseFunctions.GetString(reader, 3);
            bool isStandby = DatabaseFunctions.GetBoolean(reader, 4);
            return new OrionServerInfo(serverId, serverName, serverType, ipAddress, isStandby);
        }
    }
}
