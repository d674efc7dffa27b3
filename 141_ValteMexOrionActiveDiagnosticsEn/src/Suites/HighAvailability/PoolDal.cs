/*
 * Reads high-availability pool data from the Orion database through SqlHelper text commands. The
 * three lookup methods catch and log any exception and return a negative default: false or an
 * empty string. GetActivePoolsWithMembers does not catch, so its errors reach the caller. Each
 * call creates and disposes its own command.
 */
using ValteMex.Logging;
using System;
using System.Data;
using System.Data.SqlClient;
using static System.Environment;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability
{
    using Common = ValteMex.Data.SQL;

    internal class PoolDal
    {
        private readonly Log log = new Log();

        /// <summary>
        /// Returns true only if the query returns a row whose Enabled value converts to true. The
        /// IF EXISTS guard avoids an error when the HA_PoolMembers table is absent; in that case no
        /// row is read and the result is false.
        /// </summary>
        public bool IsAnyEnabledPool()
        {
            const string sqlQuery = @"IF EXISTS(SELECT * FROM [dbo].[sysobjects] WHERE id = OBJECT_ID(N'[dbo].[HA_PoolMembers]') AND type in (N'U')) BEGIN
                                                SELECT P.[Enabled] FROM [dbo].[HA_PoolMembers] AS PM INNER JOIN [dbo].[HA_PoolsView] AS P ON P.[PoolId]=PM.[PoolId] WHERE P.[Enabled]=1
                                            END";
            var machineName = MachineName.ToUpperInvariant();
            try
            {
                using (var cmd = Common.SqlHelper.GetTextCommand(sqlQuery))
                {
                    cmd.Parameters.Add("serverName", SqlDbType.NVarChar).Value = machineName;

                    var reader = Common.SqlHelper.ExecuteReader(cmd);

                    if (reader.Read())
                    {
                        // The WHERE clause keeps only rows with Enabled=1, so any row read here
                        // converts to true; a DBNull value maps to false.
                        return reader["Enabled"] != DBNull.Value ? Convert.ToBoolean(reader["Enabled"]) : false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.ErrorFormat("Error while trying to get information whether local machine is in enabled pool. {0}", ex.Message);
            }
            return false;
        }

        public string GetPrimaryWebSiteAddress()
        {
            const string sqlQuery = @"SELECT CASE SSLEnabled WHEN 1 THEN 'https://' ELSE 'http://' END + ServerName +
                         CASE WHEN SSLEnabled=1 AND Port=443 THEN ''
                              WHEN SSLEnabled!=1 AND Port=80 THEN ''
                              ELSE ':' + CAST(Port AS nvarchar) END AS SiteAddress
                  FROM Websites WITH(NOLOCK)
                  WHERE Type='primary'";
            try
            {
                using (var cmd = Common.SqlHelper.GetTextCommand(sqlQuery))
                {
                    var result = Common.SqlHelper.ExecuteScalar(cmd);

                    // When there is no primary row or the address is NULL, the method returns an
                    // empty string.
                    if (result != null && result != DBNull.Value)
                    {
                        return Convert.ToString(result);
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.ErrorFormat("Error while trying to get information about primary website address. {0}", ex.Message);
            }

            return string.Empty;
        }

        public bool HasMainPollerDuplicatesInDb()
        {
            const string sqlQuery = @"SELECT Count(*)
                                      FROM HA_PoolMembersView
                                      WHERE PoolMemberType = 'MainPoller'";
            try
            {
                using (var cmd = Common.SqlHelper.GetTextCommand(sqlQuery))
                {
                    // Counts MainPoller rows across all pools: a count of 0 or 1 gives false, and
                    // 2 or more gives true.
                    return Convert.ToInt32(Common.SqlHelper.ExecuteScalar(cmd)) > 1;
                }
            }
            catch (System.Exception ex)
            {
                log.ErrorFormat("Error while trying to get information about count of MainPoller. {0}", ex.Message);
            }

            return false;
        }

        public Pool[] GetActivePoolsWithMembers()
        {
            // The join yields one row per member of every enabled pool, so a pool without members
            // produces no rows.
            const string QueryStatement = @"SELECT p.[PoolId], p.[DisplayName], pm.[PoolMemberId], pm.[PoolMemberType], pm.[HostName]
                FROM [dbo].[HA_PoolsView] p
                JOIN [dbo].[HA_PoolMembersView] pm ON pm.[PoolId] = p.[PoolId]
                WHERE p.[Enabled] = 1";
            // The array is built while the reader is open, and both the reader and the command are
            // disposed when the method returns.
            using (var cmd = Common.SqlHelper.GetTextCommand(QueryStatement))
            using (var reader = Common.SqlHelper.ExecuteReader(cmd))
            {
                return reader.GetPoolsWithMembers();
            }
        }
    }
}
