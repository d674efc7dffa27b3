/*
 * Lists the installation's servers from the database, each with a name, IP, role and whether it is
 * an HA standby. GetOrionServers runs one batch query, maps each row through ReadOrionServer, logs
 * the result and reports a missing MainPoller. Any failure, including an unknown type name, is
 * logged as a database connection failure, sent as an event through oipHandler, and returns an
 * empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Wrappers;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Logging;
using ValteMex.Logging;

namespace ValteMex.Administration.SystemInfoCollector
{
    public class OrionServersProvider : IOrionServersProvider
    {
        private readonly IDatabaseHelperWrapper dbHelper;
        private readonly ILogger logger;
        private readonly IOipHandler oipHandler;

        /// <summary>
        /// When both OrionServers and HA_PoolMembers exist, servers come from OrionServers, and
        /// IsHA is set only for pool members whose PoolMemberType ends in Standby. Otherwise
        /// servers are rebuilt from Engines, mapping Primary to MainPoller and every other type to
        /// AdditionalPoller. Non-primary websites matched to nodes by SysName are added as
        /// AdditionalWebsite. Both branches return Name, IP, Type and IsHA in that order, which
        /// ReadOrionServer reads by position, and UNION drops duplicate rows.
        /// </summary>
        private const string Query = @"
IF EXISTS (SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = 'dbo' AND  TABLE_NAME = 'OrionServers')
    AND EXISTS (SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = 'dbo' AND  TABLE_NAME = 'HA_PoolMembers')
BEGIN
    select os.HostName as Name,
        nd.IP_Address as IP,
        os.ServerType as Type,
        case when hapm.HostName is not null and hapm.PoolMemberType like '%Standby' then CONVERT(bit, 1) else CONVERT(bit, 0) end as IsHA 
        from OrionServers os
        left outer join NodesData nd on os.NodeID = nd.NodeID
        left outer join HA_PoolMembers hapm on hapm.HostName = os.HostName
END
ELSE
BEGIN
    select ServerName as Name,
        IP, 
        case ServerType when 'Primary' then 'MainPoller' else 'AdditionalPoller' end as Type,
        CONVERT(bit, 0) as IsHA 
        from Engines
    union select w.ServerName as Name,
        nd.IP_Address as IP,
        'AdditionalWebsite' as Type,
        CONVERT(bit, 0) as IsHA
        from Websites w
        join NodesData nd on w.ServerName = nd.SysName
        where w.Type <> 'primary'
END
";

        public OrionServersProvider(IDatabaseHelperWrapper dbHelper, ILoggerFactory loggerFactory, IOipHandler oipHandler)
        {
            Require.NotNull(dbHelper, nameof(dbHelper));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(oipHandler, nameof(oipHandler));

            this.dbHelper = dbHelper;
            logger = loggerFactory.Create(this);
            this.oipHandler = oipHandler;
        }

        public IEnumerable<OrionServer> GetOrionServers()
        {
            try
            {
                using (var conn = dbHelper.CreateConnectionWithRefreshAndRetry())
                using (var cmd = dbHelper.CreateSqlCommand(Query, conn))
                using (var reader = cmd.ExecuteReader())
                {
                    var orionServers = new List<OrionServer>();
                    while (reader.Read())
                    {
                        var server = ReadOrionServer(reader);
                        orionServers.Add(server);
                    }

                    LogOrionServers(orionServers);

                    return orionServers;
                }
            }
            catch (Exception ex)
            {
                logger.Error($"Database connection failed. Cannot get Orion servers from the DB.", Codes.Database.DatabaseConnectionFailed.From(ex));

                oipHandler.SendEvent("Database connection failed", 
                    string.Format(OipStrings.DatabaseConnectionFailed, Codes.Database.DatabaseConnectionFailed),
                    false, false);
                return Enumerable.Empty<OrionServer>();
            }
        }

        /// <summary>
        /// Logs an error when no MainPoller is present but returns normally, so the caller still
        /// gets the list.
        /// </summary>
        private void LogOrionServers(IReadOnlyCollection<OrionServer> orionServers)
        {
            logger.Info("Found the following Orion servers: " + string.Join(", ", orionServers.Select(x => x.ToString())));

            if (!orionServers.Any(x => x.Type == OrionServerType.MainPoller))
            {
                logger.Error("MainPoller was not found in database.");
            }
        }

        /// <summary>
        /// IP may be NULL because of the outer join to NodesData. Name and Type are read without a
        /// NULL check, so a NULL in either throws and GetOrionServers returns an empty sequence.
        /// </summary>
        private static OrionServer ReadOrionServer(IDataRecord reader)
        {
            return new OrionServer
            {
                Name = reader.GetString(0),
                IP = reader.IsDBNull(1) ? null : reader.GetString(1),
                Type = ParseOrionServerType(reader.GetString(2)),
                IsHighAvailability = reader.GetBoolean(3)
            };
        }

        /// <summary>
        /// This Enum.Parse overload is case-sensitive and throws for any Type text that is not an
        /// OrionServerType member name, such as an unexpected value in OrionServers.ServerType.
        /// </summary>
        private static OrionServerType ParseOrionServerType(string typeString)
        {
            return (OrionServerType) Enum.Parse(typeof(OrionServerType), typeString);
        }
    }
}
