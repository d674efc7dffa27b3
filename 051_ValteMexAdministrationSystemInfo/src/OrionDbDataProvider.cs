/*
 * Reads single values and short lists from the monitoring database, and removes a poller, an HA
 * server or an additional website from it. Every query goes through ActionOnReaderExecutor,
 * ExecuteScalar or ExecuteNonQuery. Each of these gets its own connection from dbHelper, adds the
 * given SqlParameters and disposes everything before it returns, so every statement runs on a
 * separate connection. Some getters catch every exception, log it and return null, 0 or false. The
 * others let OrionDbDataException and SQL errors reach the caller. The removal methods are chains
 * of separate statements, and their order matters because later steps still need rows that earlier
 * steps leave in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Wrappers;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.SystemInfoCollector.Exceptions;

namespace ValteMex.Administration.SystemInfoCollector
{
    public class OrionDbDataProvider : IOrionDbDataProvider
    {
        private const string DbVersionQuery = "SELECT SERVERPROPERTY('ResourceVersion')";
        private const string DbEditionQuery = "SELECT SERVERPROPERTY('Edition')";
        /// <summary>
        /// string.Format fills {0} with a column name: ServerName in GetMainHostServerName and
        /// EngineID in GetMainHostEngineId. Only the first returned row is read.
        /// </summary>
        private const string MainHostQuery = "Select {0} From Engines WITH(NOLOCK) WHERE Engines.ServerType = 'Primary'";
        private const string MainWebSiteIdQuery = "Select WebsiteID From Websites WITH(NOLOCK) WHERE Type = 'primary'";
        private const string ExistsBetaFlagQuery = "Select 1 from Settings where (RTRIM(SettingID) = 'Database-Beta-Blocker' AND CurrentValue = 1)";
        private const string NtaFlowStorageVersionQuery = "SELECT Value FROM NetFlowGlobalSettings WHERE KeyName='NetFlowStorageVersion'";
        private const string GetOrionDbNameQuery = "SELECT DB_NAME() AS[Current Database]";
        private const string GetCompatibilityLevel = "SELECT compatibility_level FROM sys.databases WHERE name = @DbName";
        private const string ArchiveTimeQuery = "SELECT CurrentValue FROM Settings WHERE SettingID = 'SWNetPerfMon-Settings-Archive Time'";
        private const string SwaVersionQuery = "select SWAVersion from OrionServers where HostName = @HostName";

        private readonly IDatabaseHelperWrapper dbHelper;
        private readonly ILogger logger;
        /// <summary>
        /// These tables hold rows linked to Engines through EngineID. RemoveEngineRelatedRecords
        /// clears the matching rows from each table that exists, and it does so before the Engines
        /// row itself is deleted.
        /// </summary>
        private readonly List<string> knownEngineRelatedTables = new List<string>
        {
            "FlowEngines",
            "NetFlowEnginesStatistics",
            "IPAM_Engine"
        };

        public OrionDbDataProvider(IDatabaseHelperWrapper dbHelper, ILoggerFactory loggerFactory)
        {
            Require.NotNull(dbHelper, nameof(dbHelper));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.dbHelper = dbHelper;
            logger = loggerFactory.Create(this);
        }

        /// <summary>
        /// Averages AvgPercentMemoryUsed over the last two days for nodes whose IP_Address matches
        /// one of this machine's addresses. A NULL average (no matching rows) or no row at all
        /// gives 0, and any failure is logged and rethrown.
        /// </summary>
        public double GetOrionRamLoadInPercent()
        {
            try
            {
                var query = ConstructRamLoadCheckQuery();
                return ActionOnReaderExecutor(query, reader => reader.Read() && !reader.IsDBNull(0) ? reader.GetDouble(0) : 0);
            }
            catch (Exception e)
            {
                logger.Error("Cannot load an information about RAM load from the db.", e);
                throw;
            }
        }

        /// <summary>
        /// Reads SWAVersion from the OrionServers row whose HostName is hostName; a null hostName
        /// becomes an empty string. A missing row or NULL value throws inside the delegate. That
        /// exception, and any error from the main-host lookup before it, is logged and turned into
        /// null.
        /// </summary>
        public string GetSwaServiceVersionForHost(string hostName)
        {
            try
            {
                GetMainHostServerName();
                return ActionOnReaderExecutor(SwaVersionQuery, reader =>
                {
                    if (!reader.Read() || reader.IsDBNull(0))
                    {
                        throw new OrionDbDataException("CCannot determine the swa service version");
                    }

                    var version = reader.GetString(0);
                    logger.Debug("version of swa service based on DB: " + version);

                    return version;
                }, new SqlParameter("HostName", hostName ?? string.Empty));
            }
            catch (Exception e)
            {
                logger.Error("Cannot determine the swa service version.", e);
                return null;
            }
        }

        /// <summary>
        /// Reads SERVERPROPERTY('ResourceVersion') as a string. A missing or NULL value, or any
        /// connection error, is logged and returns null, so callers test for null and do not catch.
        /// </summary>
        public string GetDBVersion()
        {
            try
            {
                return ActionOnReaderExecutor(DbVersionQuery, reader =>
                {
                    if (!reader.Read() || reader.IsDBNull(0))
                    {
                        throw new OrionDbDataException("Cannot determine a db version");
                    }

                    var version = reader.GetString(0);
                    logger.Debug("version of SQL based on DB: " + version);

                    return version;
                });
            }
            catch (Exception e)
            {
                logger.Error("Cannot determine the db version.", e);
                return null;
            }
        }

        /// <summary>
        /// Follows the same pattern as GetDBVersion, for SERVERPROPERTY('Edition'), and returns
        /// null on any failure.
        /// </summary>
        public string GetDbEdition()
        {
            try
            {
                return ActionOnReaderExecutor(DbEditionQuery, reader =>
                {
                    if (!reader.Read() || reader.IsDBNull(0))
                    {
                        throw new OrionDbDataException("Cannot determine a db edition");
                    }

                    var version = reader.GetString(0);
                    logger.Debug("edition of SQL based on DB: " + version);

                    return version;
                });
            }
            catch (Exception e)
            {
                logger.Error("Cannot determine the db edition.", e);
                return null;
            }
        }

        /// <summary>
        /// If the name lookup fails, it yields null and the parameter becomes an empty string. That
        /// string matches no row in sys.databases, so the delegate throws and the method returns 0;
        /// a result of 0 therefore means the level is unknown.
        /// </summary>
        public int GetDbCompatibilityLevel()
        {
            try
            {
                return ActionOnReaderExecutor(GetCompatibilityLevel, reader =>
                {
                    if (!reader.Read() || reader.IsDBNull(0))
                    {
                        throw new OrionDbDataException("Cannot determine compatibility level");
                    }

                    // compatibility_level in sys.databases is a tinyint, so it is read with
                    // GetByte and widened to int on return.
                    var compatibilityLevel = reader.GetByte(0);
                    logger.Debug($"Compatibility level : {compatibilityLevel}");

                    return compatibilityLevel;
                }, new SqlParameter("DbName", GetOrionDbName() ?? string.Empty));
            }
            catch (Exception e)
            {
                logger.Error("Cannot determine the db compatibility level.", e);
                return 0;
            }
        }

        /// <summary>
        /// This method and the next two do not catch. A missing primary engine, website or setting
        /// surfaces as OrionDbDataException to callers such as IsSwaUpdatedOnServers and
        /// ReassignReportJobs.
        /// </summary>
        public string GetMainHostServerName()
        {
            return ActionOnReaderExecutor(string.Format(MainHostQuery, "ServerName"), reader =>
            {
                if (!reader.Read() || reader.IsDBNull(0))
                {
                    throw new OrionDbDataException("Cannot determine main host server name");
                }

                return reader.GetString(0);
            });
        }

        public int GetMainWebsiteId()
        {
            return ActionOnReaderExecutor(MainWebSiteIdQuery, reader =>
            {
                if (!reader.Read() || reader.IsDBNull(0))
                {
                    throw new OrionDbDataException("Cannot determine main Website id");
                }

                var websiteId = reader.GetInt32(0);
                logger.Debug("Main Websites Id : " + websiteId);

                return websiteId;
            });
        }

        public string GetNtaFlowStorageVersion()
        {
            return ActionOnReaderExecutor(NtaFlowStorageVersionQuery, reader =>
            {
                if (!reader.Read() || reader.IsDBNull(0))
                {
                    throw new OrionDbDataException("Cannot determine Nta Flow Storage version");
                }

                var ntaFlowStorageVersion = reader.GetString(0);
                logger.Debug("Nta Flow Storage version: " + ntaFlowStorageVersion);

                return ntaFlowStorageVersion;
            });
        }

        /// <summary>
        /// Acts only when a Websites row for hostName has an ID that parses as int. It moves that
        /// site's report jobs to the main website first, so no ReportJobs row keeps a deleted
        /// WebsiteID, then deletes the website and finally the OrionServers row. The steps are
        /// separate statements, so a failure partway leaves the earlier steps applied.
        /// </summary>
        public void RemoveAdditionalWebSite(string hostName)
        {
            var webSiteId = ExecuteScalar("select WebsiteID from Websites where ServerName=@ServerName", new SqlParameter("ServerName", hostName));

            if (webSiteId != null && int.TryParse(webSiteId.ToString(), out var parsedId))
            {
                ReassignReportJobs(parsedId);
                RemoveWebsite(parsedId);
                RemoveOrionServer(hostName);
            }
        }

        /// <summary>
        /// Returns the names of report jobs attached to the website whose ServerName is hostName,
        /// or an empty list when there are none.
        /// </summary>
        public List<string> GetWebsiteReportJobs(string hostName)
        {
            return ActionOnReaderExecutor("select rj.Name from ReportJobs rj join Websites ws on rj.WebsiteID = ws.WebsiteID where ws.ServerName = @HostName", reader =>
            {
                var jobs = new List<string>();
                while (reader.Read())
                {
                    jobs.Add(reader.GetString(0));
                }
                return jobs;
            }, new SqlParameter("HostName", hostName ?? string.Empty));
        }

        /// <summary>
        /// Returns the captions of nodes polled by the engine whose ServerName is hostName, or an
        /// empty list when there are none.
        /// </summary>
        public List<string> GetPollerNodes(string hostName)
        {
            return ActionOnReaderExecutor("select Caption from NodesData nd join Engines e on e.EngineID = nd.EngineID where e.ServerName = @HostName", reader =>
            {
                var nodes = new List<string>();
                while (reader.Read())
                {
                    nodes.Add(reader.GetString(0));
                }
                return nodes;
            }, new SqlParameter("HostName", hostName ?? string.Empty));
        }

        public int GetNodesCount()
        {
            return ActionOnReaderExecutor("select count(*) from NodesData",
                reader => reader.Read() ? reader.GetInt32(0) : 0);
        }

        /// <summary>
        /// Returns true when no OrionServers row has a SWAVersion different from the main server's;
        /// ExecuteScalar yields null when the query returns no rows. Under SQL comparison rules, a
        /// NULL on either side of &lt;&gt; matches nothing. So rows with a NULL version, or a main
        /// server without an OrionServers row, also give true.
        /// </summary>
        public bool IsSwaUpdatedOnServers()
        {
            var result = ExecuteScalar("select 1 from OrionServers where SWAVersion <> (select SWAVersion from OrionServers where HostName = @HostName)", new SqlParameter("HostName", GetMainHostServerName()));
            
            return result == null;
        }

        /// <summary>
        /// Counts the rows that IsSwaUpdatedOnServers looks for, so it returns 0 exactly when that
        /// method returns true.
        /// </summary>
        public int GetNotUpdatedServersCount()
        {
            var mainServer = GetMainHostServerName();
            return ActionOnReaderExecutor("select count(*) from OrionServers where SWAVersion <> (select SWAVersion from OrionServers where HostName = @HostName)",
                reader => reader.Read() ? reader.GetInt32(0) : 0, new SqlParameter("HostName", mainServer ?? string.Empty));
        }

        public int GetServersCount()
        {
            return ActionOnReaderExecutor("select count(*) from OrionServers",
                reader => reader.Read() ? reader.GetInt32(0) : 0);
        }

        /// <summary>
        /// Nodes are moved and unmanaged, and engine-related rows deleted, through joins on Engines
        /// by ServerName. Both steps must therefore run before the Engines row is removed, or the
        /// joins would match nothing and the nodes would keep a deleted EngineID.
        /// </summary>
        public void RemovePoller(string hostName)
        {
            UnManageAPNodes(hostName);
            RemoveEngine(hostName);
            RemoveOrionServer(hostName);
        }

        /// <summary>
        /// Deletes the OrionServers and Engines rows first and the HA pool membership last. Nodes
        /// that point at this engine are not touched.
        /// </summary>
        public void RemoveHaServer(string hostName)
        {
            RemoveOrionServer(hostName);
            RemoveEngine(hostName);
            RemoveHaPoolMember(hostName);
        }

        /// <summary>
        /// Returns true when the beta-blocker setting exists with CurrentValue 1. Errors are logged
        /// and read as false.
        /// </summary>
        public bool ExistsBetaFlag()
        {
            try
            {
                return ActionOnReaderExecutor(ExistsBetaFlagQuery, reader => reader.Read() && !reader.IsDBNull(0));
            }
            catch (Exception e)
            {
                logger.Error("Cannot determine beta flag in db.", e);
                return false;
            }
        }

        /// <summary>
        /// ExecuteScalar returns null when no table has that name, and Convert.ToBoolean(null)
        /// gives false. A found table yields 1, which converts to true.
        /// </summary>
        public bool IsTableExists(string tableName)
        {
            var result = ExecuteScalar("SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @TableName", new SqlParameter("TableName", tableName));

            return result != DBNull.Value && Convert.ToBoolean(result);
        }

        /// <summary>
        /// Returns true whenever hostName appears in HA_PoolMembers with a matching pool, whether
        /// or not that pool is enabled. Enabled is read only to log active or inactive.
        /// </summary>
        public bool IsInHaPool(string hostName)
        {
            var result = ExecuteScalar("select p.[Enabled] from HA_Pools p join HA_PoolMembers pm on p.PoolId = pm.PoolId and pm.HostName = @HostName",
                new SqlParameter("HostName", hostName));

            if (result == null)
            {
                return false;
            }
            var state = Convert.ToBoolean(result) ? "active" : "inactive";

            logger.Debug($"{hostName} is part of pool that is {state}");

            return true;
        }

        /// <summary>
        /// Settings stores the archive time as an OLE Automation date, whose fraction is the time
        /// of day. For example, 0.09375 is 2.25 of 24 hours, so FromOADate gives 02:15 on the base
        /// date and TimeOfDay returns 2:15. Any exception from the query or the conversion returns
        /// the fallback instead.
        /// </summary>
        public TimeSpan GetArchiveTime()
        {
            try
            {
                var rawArchiveTime = Convert.ToDouble(ExecuteScalar(ArchiveTimeQuery));
                var archiveTime = DateTime.FromOADate(rawArchiveTime);
                return archiveTime.TimeOfDay;
            }
            catch (Exception e)
            {
                var archiveTime = TimeSpan.Parse("2:15");
                logger.Error($"DB maintenance time setting is not set or is not correct. Using default value {archiveTime}", e);
                return archiveTime;
            }
        }

        /// <summary>
        /// Returns the current database name of the connection. Failures are logged and return
        /// null, which GetDbCompatibilityLevel replaces with an empty string.
        /// </summary>
        private string GetOrionDbName()
        {
            try
            {
                return ActionOnReaderExecutor(GetOrionDbNameQuery, reader =>
                {
                    if (!reader.Read() || reader.IsDBNull(0))
                    {
                        throw new OrionDbDataException("Cannot determine a db name");
                    }

                    var dbName = reader.GetString(0);
                    logger.Debug("name of Orion SQL database: " + dbName);

                    return dbName;
                });
            }
            catch (Exception e)
            {
                logger.Error("Cannot determine the db name.", e);
                return null;
            }
        }

        /// <summary>
        /// Opens a connection, runs query and passes the open reader to actionOnReader. The reader,
        /// command and connection are disposed as soon as the delegate returns. The delegate must
        /// therefore read everything it needs, and must not return anything that reads from the
        /// reader lazily.
        /// </summary>
        private T ActionOnReaderExecutor<T>(string query, Func<IDataReader, T> actionOnReader, params SqlParameter[] parameters)
        {
            using (var conn = dbHelper.CreateConnectionWithRefreshAndRetry())
            using (var cmd = dbHelper.CreateSqlCommand(query, conn))
            {
                // Callers always pass newly created SqlParameter objects, because ADO.NET rejects
                // a parameter that already belongs to another command's collection.
                if (parameters.Any())
                {
                    parameters.ForEach(x => cmd.Parameters.Add(x));
                }

                using (var reader = cmd.ExecuteReader())
                {
                    return actionOnReader(reader);
                }
            }
        }

        /// <summary>
        /// Handles the connection the same way as ActionOnReaderExecutor and returns the
        /// affected-row count.
        /// </summary>
        private int ExecuteNonQuery(string query, params SqlParameter[] parameters)
        {
            using (var conn = dbHelper.CreateConnectionWithRefreshAndRetry())
            using (var command = dbHelper.CreateSqlCommand(query, conn))
            {
                if (parameters.Any())
                {
                    parameters.ForEach(x => command.Parameters.Add(x));
                }

                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the first column of the first row. It gives null when there are no rows and
        /// DBNull.Value when that value is SQL NULL, and IsTableExists and RemoveHaPoolMember rely
        /// on that difference.
        /// </summary>
        private object ExecuteScalar(string query, params SqlParameter[] parameters)
        {
            using (var conn = dbHelper.CreateConnectionWithRefreshAndRetry())
            using (var command = dbHelper.CreateSqlCommand(query, conn))
            {
                if (parameters.Any())
                {
                    parameters.ForEach(x => command.Parameters.Add(x));
                }

                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Quotes each local address and joins them into the IN list, so addresses a and b give
        /// 'a','b'. DATEADD(d, -2, GETDATE()) keeps only rows from the last two days by the
        /// server's clock.
        /// </summary>
        private static string ConstructRamLoadCheckQuery()
        {
            var hostIpAddresses = "'" + string.Join("','", GetIPAddresses()) + "'";
            var query =
                $"SELECT AVG(AvgPercentMemoryUsed) FROM CPULoad D INNER JOIN NodesData N ON D.NodeID = N.NodeID WHERE N.IP_Address IN ({hostIpAddresses}) AND [DateTime] > DATEADD(d, -2, GETDATE())";
            return query;
        }

        /// <summary>
        /// Resolves this machine's own host name and returns every address in its DNS entry, of any
        /// address family, as text.
        /// </summary>
        private static IEnumerable<string> GetIPAddresses()
        {
            return Dns.GetHostEntry(Dns.GetHostName()).AddressList.Select(a =>a.ToString());
        }

        /// <summary>
        /// Moves every report job of webSiteId to the main website and disables it.
        /// GetMainWebsiteId throws when there is no primary website; then nothing is updated and
        /// RemoveAdditionalWebSite stops before deleting anything.
        /// </summary>
        private void ReassignReportJobs(int webSiteId)
        {
            var mainWebsiteId = GetMainWebsiteId();
            ExecuteNonQuery(
                "update ReportJobs set Enabled = 0, WebsiteID = @MainWebSiteId where WebsiteID=@WebsiteID",
                new SqlParameter("WebsiteID", webSiteId),
                new SqlParameter("MainWebSiteId", mainWebsiteId));
        }

        private void RemoveWebsite(int webSiteId)
        {
            ExecuteNonQuery("delete from Websites where WebsiteID=@WebsiteID", new SqlParameter("WebsiteID", webSiteId));
        }

        private void RemoveOrionServer(string hostName)
        {
            ExecuteNonQuery("delete from OrionServers where HostName=@HostName", new SqlParameter("HostName", hostName));
        }

        /// <summary>
        /// Related rows are cleared first because RemoveEngineRelatedRecords finds them through a
        /// join on this Engines row.
        /// </summary>
        private void RemoveEngine(string hostName)
        {
            RemoveEngineRelatedRecords(hostName);
            ExecuteNonQuery("delete from Engines where ServerName=@HostName", new SqlParameter("HostName", hostName));
        }

        /// <summary>
        /// Each table is handled on its own. A missing table is skipped, and an error on one table
        /// is logged as a warning without stopping the other tables or the engine delete that
        /// follows. Table names come only from knownEngineRelatedTables, because a table name
        /// cannot be a SQL parameter.
        /// </summary>
        private void RemoveEngineRelatedRecords(string hostName)
        {
            knownEngineRelatedTables.ForEach(engineTable =>
            {
                try
                {
                    if (IsTableExists(engineTable))
                    {
                        ExecuteNonQuery($"delete rt from {engineTable} rt join Engines e on rt.EngineID = e.EngineID where e.ServerName = @HostName",
                            new SqlParameter("HostName", hostName));
                    }
                }
                catch (Exception e)
                {
                    logger.Warn($"Data from {engineTable} table not removed for engine {hostName}.", e);
                }
            });
        }

        private void RemoveHaPoolMember(string hostName)
        {
            // Removing: safer to remove in reversed order of dependencies
            ExecuteNonQuery(
                "delete from HA_PoolMemberInterfacesInfo where PoolMemberId = (select PoolMemberId from HA_PoolMembers where HostName=@HostName)",
                new SqlParameter("HostName", hostName));
            
            // If hostName has no membership row, ExecuteScalar returns null. DBNull.Value is used
            // instead because ADO.NET sends no value for a parameter whose Value is null, and the
            // command would then fail for a missing parameter.
            var poolId = ExecuteScalar("select PoolId from HA_PoolMembers where HostName=@HostName", new SqlParameter("HostName", hostName)) ?? DBNull.Value;
            
            // Clear FK before deleting from referenced table
            ExecuteNonQuery(
                "update HA_PoolMembers set PoolId = NULL where PoolId = @PoolId",
                new SqlParameter("PoolId", poolId));
            
            // The pool is deleted only after every member row pointing at it has had PoolId
            // cleared. Other members of the same pool are detached as well.
            ExecuteNonQuery(
                "delete from HA_Pools where PoolId = @PoolId",
                new SqlParameter("PoolId", poolId));
            
            // The member row goes last, after its PoolId was cleared and its interface info
            // deleted.
            ExecuteNonQuery(
                "delete from HA_PoolMembers where HostName=@HostName",
                new SqlParameter("HostName", hostName));
        }

        /// <summary>
        /// Marks every node polled by hostName's engine as unmanaged, from now in UTC until 1
        /// January 9999, and moves it to the main engine. GetMainHostEngineId throws when there is
        /// no primary engine, and RemovePoller then stops before deleting anything.
        /// </summary>
        private void UnManageAPNodes(string hostName)
        {
            var mainEngineId = GetMainHostEngineId();
            var query = @"update nd set 
                                        nd.UnManaged = 1, 
                                        nd.Status = '9', 
                                        nd.GroupStatus = 'Unmanaged.gif', 
                                        nd.StatusLED = 'Unmanaged.gif',
                                        nd.StatusDescription = 'Node status is Unmanaged.', 
                                        nd.EngineID = @MainEngineId,
                                        nd.UnManageFrom = @UnManageNodeFrom,
                                        nd.UnManageUntil = @UnManageNodeUntil
                                      from NodesData nd
                                        join Engines e on e.EngineID = nd.EngineID
                                      where e.ServerName = @HostName";
            ExecuteNonQuery(query, new SqlParameter("MainEngineId", mainEngineId), new SqlParameter("HostName", hostName),
                new SqlParameter("UnManageNodeFrom",SqlDbType.DateTime){Value=DateTime.UtcNow},
                new SqlParameter("UnManageNodeUntil",SqlDbType.DateTime){Value = new DateTime(9999,1,1)});
        }

        /// <summary>
        /// Reads the primary engine's EngineID through the shared MainHostQuery template. A missing
        /// row or NULL value throws OrionDbDataException.
        /// </summary>
        private int GetMainHostEngineId()
        {
            return ActionOnReaderExecutor(string.Format(MainHostQuery, "EngineID"), reader =>
            {
                if (!reader.Read() || reader.IsDBNull(0))
                {
                    throw new OrionDbDataException("Cannot determine main host Engine id");
                }

                var engineId = reader.GetInt32(0);
                logger.Debug("Main host Engine Id : " + engineId);

                return engineId;
            });
        }
    }
}
