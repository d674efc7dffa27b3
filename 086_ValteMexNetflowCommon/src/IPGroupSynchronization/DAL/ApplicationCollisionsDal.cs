/*
 * Removes NetFlow applications that collide with one another within a given set of IP groups, and
 * reports the removed applications. ResolveApplicationCollisions runs a SQL batch that deletes one
 * application from each colliding set and then recounts the collisions left for the same IP
 * groups. It repeats until none remain or 50 passes have run, and if the limit is reached it logs
 * a sample of what is left. Every query receives the IP group IDs as the table-valued parameter
 * @tmp built by GetIpGroupParameter. The rows the batch returns are grouped per deleted
 * application into ApplicationCollision records flagged as auto-resolve victims.
 */
using ValteMex.Data.SQL;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using ValteMex.Logging;
using ValteMex.Netflow.Contracts.Applications;
using ValteMex.Netflow.Contracts.IPGroups;
using ValteMex.Orion.Common;
using ValteMex.Orion.FluentSqlClientProxy;

namespace ValteMex.Netflow.Common.IPGroupSynchronization.DAL
{
    public class ApplicationCollisionsDal : IApplicationCollisionsDal
    {
        private static readonly Log log = new Log();

        public List<ApplicationCollision> ResolveApplicationCollisions(ICollection<int> ipGroupIDs, SqlConnection connection, SqlTransaction transaction)
        {
            if (log.IsDebugEnabled)
                log.Debug("Application resolving started for IP Groups with ID's: " + this.SerializeIpGroupIds(ipGroupIDs));

            var totalCount = 0;
            var retryCount = 0;
            // Caps the passes so collisions that keep reappearing cannot loop forever; results
            // from every pass are collected in resultCollisions.
            var maxRetryCount = 50;
            var resultCollisions = new List<ApplicationCollision>();
            // A do-while, so the delete batch always runs at least once, even before any count has
            // been taken.
            do
            {
                resultCollisions.AddRange(this.ResolveApplicationCollisionsInternal(ipGroupIDs, connection, transaction));
                totalCount = this.GetCollisionsCount(ipGroupIDs, connection, transaction);
                if (totalCount > 0)
                    log.DebugFormat("After Application Auto-Resolve there is next {0} collisions. Auto-Resolve is repeated, retryCount {1}.", totalCount, retryCount);
                retryCount++;
            } while (totalCount > 0 && retryCount < maxRetryCount);

            // retryCount can only reach maxRetryCount when the loop ran all 50 passes, because it
            // stops early as soon as the count drops to zero.
            if (retryCount >= maxRetryCount)
            {
                log.WarnFormat("Application collisions resolving finished with remaining collisions. Resolving reached limit of {0} retries count. In last iteration next {1} collisions was found. These collisions were not resolved.", maxRetryCount, totalCount);
                // The sample size is inserted into the SQL text of GetAppsInCollisionDescription
                // as TOP 10.
                var topCount = 10;
                log.WarnFormat("First {0} of {1} remaining not resolved collisions:{2}{3}", topCount, totalCount, System.Environment.NewLine, this.GetAppsInCollisionDescription(topCount, ipGroupIDs, connection, transaction));
            }
            else
            {
                log.Debug("All application collisions resolved successfully");
            }

            return resultCollisions;
        }

        private int GetCollisionsCount(ICollection<int> ipGroupIDs, SqlConnection connection, SqlTransaction transaction)
        {
            // Counts collision rows whose AppID is linked to one of the requested IP groups; an
            // application linked to two of those groups is counted once per link.
            using (var command = SqlHelper.GetTextCommand(@"
SELECT COUNT(1) FROM NetflowApplicationCollisions c
    INNER JOIN [NetFlowAppIPGroups] apg ON c.AppID = apg.AppID
    JOIN @tmp ta ON ta.IPGroupID = apg.IPGroupID"))
            {
                command.Parameters.Add(this.GetIpGroupParameter(ipGroupIDs));
                return (int)SqlHelper.ExecuteScalar(command, connection, transaction);
            }
        }

        private string GetAppsInCollisionDescription(int topCount, ICollection<int> ipGroupIDs, SqlConnection connection, SqlTransaction transaction)
        {
            // topCount is placed directly into the query text rather than passed as a parameter;
            // it is an int, so only a number can appear there.
            using (var command = SqlHelper.GetTextCommand($@"
SELECT DISTINCT TOP {topCount} c.SourceAppID, c.SourceAppName, c.AppID, c.AppName 
FROM NetflowApplicationCollisions c
    INNER JOIN [NetFlowAppIPGroups] apg ON c.AppID = apg.AppID
    JOIN @tmp ta ON ta.IPGroupID = apg.IPGroupId"))
            {
                command.Parameters.Add(this.GetIpGroupParameter(ipGroupIDs));

                using (var reader = SqlHelper.ExecuteReader(command, connection, transaction))
                {
                    var result = new StringBuilder();
                    while (reader.Read())
                    {
                        var sourceAppId = (int)reader["SourceAppID"];
                        var sourceAppName = reader["SourceAppName"] as string;

                        var appId = (int)reader["AppID"];
                        var appName = reader["AppName"] as string;

                        // Each pair becomes one line such as "A(id: 5) <--> B(id: 7); ". A NULL
                        // name becomes null through the "as string" cast and prints as empty text.
                        result.AppendLine($"{sourceAppName}(id: {sourceAppId}) <--> {appName}(id: {appId}); ");
                    }

                    return result.ToString();
                }
            }
        }

        private IEnumerable<ApplicationCollision> ResolveApplicationCollisionsInternal(ICollection<int> ipGroupIDs, SqlConnection connection, SqlTransaction transaction)
        {
            // ROW_NUMBER groups collisions by the smaller of the two app IDs plus Port, TCP and
            // UDP, and orders each group by AppID; only the row numbered 1 is deleted. For
            // example, rows (source 5, app 7) and (source 7, app 5) on the same port share key 5,
            // and app 5 is deleted. Ports and IP group links of the deleted apps are copied into
            // @forEvent before those rows are removed. Because the port join is an inner join, a
            // deleted app with no port rows produces no event row. The IP group delete must run
            // before the link rows go, because it finds the groups through those links.
            const string selectSql = @"
DECLARE @deleted TABLE ( AppID INT, AppName NVARCHAR(50), TCP BIT, UDP BIT )
DECLARE @forEvent TABLE ( AppID INT, AppName NVARCHAR(50), TCP BIT, UDP BIT, Port INT, IPGroupID INT, IPGroupDirection INT, IPGroupName NVARCHAR(100) )

DELETE a 
OUTPUT DELETED.AppID, DELETED.AppName, DELETED.TCP, DELETED.UDP INTO @deleted
FROM NetflowApps a 
JOIN (
    SELECT c.AppID, ROW_NUMBER() OVER( PARTITION BY IIF( c.SourceAppID < c.AppID, c.SourceAppID, c.AppID), Port, TCP, UDP  ORDER BY c.AppID ) as cnt
    FROM NetflowApplicationCollisions c 
    INNER JOIN NetFlowAppIPGroups g ON g.AppID = c.AppID
    INNER JOIN @tmp ta ON ta.IPGroupID = g.IPGroupID) data ON data.AppID = a.AppID AND data.cnt = 1

INSERT INTO @forEvent 
SELECT t.AppID, t.AppName, t.TCP, t.UDP, p.Port, ip.IPGroupID, ip.Direction AS IPGroupDirection, ips.Name AS IPGroupName
FROM @deleted t
JOIN NetflowAppPorts p ON t.AppID = p.AppID
LEFT JOIN NetflowAppIPGroups ip ON t.AppID = ip.AppID
LEFT JOIN NetFlowIPGroups ips ON ip.IPGroupID = ips.IPGroupID

-- Delete IP Groups marked as to delete. Ranges for this group already deleted.
DELETE g
FROM NetFlowAppIPGroups ag
INNER JOIN @deleted d on ag.AppID = d.AppID
INNER JOIN NetFlowIPGroups g  on g.IPGroupID = ag.IPGroupID
WHERE ag.Direction = -1

DELETE p FROM NetflowAppPorts p
JOIN @deleted t ON t.AppID = p.AppID

DELETE p FROM NetflowAppIPGroups p
JOIN @deleted t ON t.AppID = p.AppID

DELETE ag
FROM NetFlowAppIPGroups ag
INNER JOIN @deleted d on ag.AppID = d.AppID
WHERE ag.Direction = -1

SELECT * FROM @forEvent ORDER BY AppID ASC
";

            if (log.IsDebugEnabled)
                log.Debug("Starting internal resolving of application collisions for IP Groups with ID's: " + this.SerializeIpGroupIds(ipGroupIDs));

            using (var command = SqlHelper.GetTextCommand(selectSql))
            {
                command.Parameters.Add(this.GetIpGroupParameter(ipGroupIDs));

                var resultSet = SqlHelper.ExecuteDataSet(command, connection, transaction);
                var retVal = this.ParseApplicationCollisions(resultSet);
                // ParseApplicationCollisions returns null when there are no rows, so an empty
                // array is substituted to keep AddRange in the caller from receiving null.
                retVal = retVal ?? new ApplicationCollision[] { };
                return retVal;
            }
        }

        private SqlParameter GetIpGroupParameter(ICollection<int> ipGroupIDs)
        {
            var idsDataTable = ipGroupIDs.Select( x => new { IPGroupID = x } ).ToDataTable("IPGroupID");
            // A fresh parameter and reader are built for every command, so each query reads the
            // full ID list.
            return new SqlParameter("@tmp", SqlDbType.Structured) { TypeName = "NTA_IPGroupIDsType", Value = idsDataTable.CreateDataReader() };
        }

        /// <summary>
        /// Expects exactly one result table, the final SELECT of the batch. It returns null when
        /// there are no rows, and otherwise a lazy query that runs only when the caller enumerates
        /// it.
        /// </summary>
        private IEnumerable<ApplicationCollision> ParseApplicationCollisions(DataSet dataSet)
        {
            if (dataSet.Tables.Count != 1)
            {
                return null;
            }

            var tableData = dataSet.Tables[0];
            if (tableData.Rows.Count < 1)
            {
                return null;
            }

            // Groups rows by AppId, AppName, TCP and UDP, giving one record per deleted
            // application. The TCP/UDP pair maps to Both, TCP, UDP or None. More than one distinct
            // port gives -1; for example, ports 80 and 443 give -1, and a single port 80 gives 80.
            // Direction, IP group ID and IP group name come from the first row in the group, and a
            // missing direction or ID becomes 0.
            var retval = tableData.Rows.OfType<DataRow>().Select(x => new
            {
                AppId = x.Field<int>("AppId"),
                AppName = x.Field<string>("AppName"),
                TCP = x.Field<bool>("TCP"),
                UDP = x.Field<bool>("UDP"),
                Port = x.Field<int?>("Port"),
                IPGroupID = x.Field<int?>("IPGroupID"),
                IPGroupDirection = x.Field<int?>("IPGroupDirection"),
                IPGroupName = x.Field<string>("IPGroupName"),
            })
            .GroupBy(x => (x.AppId, x.AppName, x.TCP, x.UDP))
            .Select(x => new ApplicationCollision()
            {
                ApplicationId = x.Key.AppId,
                ApplicationName = x.Key.AppName,
                ApplicationProtocol = x.Key.TCP ? (x.Key.UDP ? ApplicationProperties.ApplicationProtocol.Both : ApplicationProperties.ApplicationProtocol.TCP) : (x.Key.UDP ? ApplicationProperties.ApplicationProtocol.UDP : ApplicationProperties.ApplicationProtocol.None),
                ApplicationDirection = (ApplicationProperties.ConditionDirection)System.Enum.ToObject(typeof(ApplicationProperties.ConditionDirection), x.First().IPGroupDirection ?? 0),
                ApplicationPort = x.Select(y => y.Port).Distinct().Count() > 1 ? -1 : (x.First().Port ?? 0),
                IpGroupId = x.First().IPGroupID ?? 0,
                IpGroupName = x.First().IPGroupName,
                IsAutoResolveVictim = true
            });
            return retval;
        }
        /// <summary>
        /// Used only for debug messages; a null list prints as the text NULL.
        /// </summary>
        private string SerializeIpGroupIds(ICollection<int> ipGroupIDs)
        {
            return ipGroupIDs != null ? string.Join(",", ipGroupIDs) : "NULL";
        }
    }
}
