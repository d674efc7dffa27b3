/*
 * Loads Orion server records from the OrionServers table and turns each row into an OrionServer
 * that belongs to no pool. LoadAll runs one query over the whole table and maps the rows with
 * ToOrionServer. LoadOne calls LoadAll and picks a host-name match in memory, so each lookup
 * queries the database again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

using JetBrains.Annotations;

namespace ValteMex.Orion.Licensing
{
    public class OrionServersRepository : 
        IOrionServersRepository
    {
        private static readonly Log Log = new Log();

        public IReadOnlyCollection<OrionServer> LoadAll()
        {
            DataTable table;
            using (var cmd = SqlHelper.GetTextCommand(@"
SELECT [OrionServerID]
      ,[ServerType]
      ,[HostName]
      ,[NodeID]
      ,[Details]
  FROM [dbo].[OrionServers]"))
            {
                table = SqlHelper.ExecuteDataTable(cmd);
            }

            // ToArray maps every row here, so a row that fails to map, such as one with a blank
            // host name, aborts the whole load with that exception.
            var servers = table.AsEnumerable().Select(ToOrionServer).ToArray();

            // The formatted list is built only when debug logging is enabled.
            if (Log.IsDebugEnabled)
            {
                var servers4Log =
                    servers.Format(Environment.NewLine).DefaultIfEmpty("NONE");

                Log.Debug("Loaded servers from the store:\r\n" + servers4Log);
            }

            return servers;
        }

        [CanBeNull]
        public OrionServer LoadOne([NotNull] string hostName)
        {
            if (hostName == null)
            {
                throw new ArgumentNullException("hostName");
            }

            // Host names match ignoring case; the first match in the returned rows wins, and null
            // is returned when none match.
            var server = LoadAll()
                .FirstOrDefault(
                    e => e.HostName.Equals(hostName, StringComparison.OrdinalIgnoreCase)
                );

            Log.Debug($"Found matching server for host name '{hostName}': {server}.");

            return server;
        }

        /// <summary>
        /// NodeID is read as nullable, so a database NULL becomes a null NodeId. OrionServerID is
        /// read as a plain int, so a NULL there throws, and the host name still goes through the
        /// OrionServer constructor's checks.
        /// </summary>
        private static OrionServer ToOrionServer(DataRow row)
        {
            var id =
                row.Field<int>("OrionServerID");

            var hostName =
                row.Field<string>("HostName");

            var serverType =
                row.Field<string>("ServerType").ParseServerType();

            var nodeId =
                row.Field<int?>("NodeID");

            var details =
                row.Field<string>("Details");

            return new OrionServer(id, hostName, serverType)
            {
                NodeId = nodeId,
                Details = details
            };
        }
    }
}
