/*
 * Tells whether this host is assigned to a pool by counting its rows in HA_PoolMembers through a
 * connection from the database wrapper. The SQL batch returns 0 when the table is absent, so a
 * database without that schema reads as false rather than a SQL error. Any failure is logged with
 * error code 1000 and rethrown to the caller.
 */
#region

using System;
using System.Data;
using ValteMex.Administration.Common.Wrappers;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Logging;

#endregion

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
    public class PoolMemberChecker : IPoolMemberChecker
    {
        private readonly IDatabaseHelperWrapper _dbHelper;
        private readonly IHostConfiguration _hostConfiguration;
        private readonly ILogger _logger;

        public PoolMemberChecker(IDatabaseHelperWrapper dbHelper, Func<Type, ILogger> loggerFactory, IHostConfiguration hostConfiguration)
        {
            Require.NotNull(dbHelper, nameof(dbHelper));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));

            _dbHelper = dbHelper;
            _hostConfiguration = hostConfiguration;
            _logger = loggerFactory(GetType());
        }

        public bool IsHostInHaPool()
        {
            try
            {
                using (var conn = _dbHelper.CreateConnectionWithRefreshAndRetry())
                {
                    var machineName = _hostConfiguration.HostName;
                    // Both branches return one integer row. Rows whose PoolId is null are not
                    // counted. The nolock hint reads without shared locks, so uncommitted rows may
                    // be counted. The host name comparison follows the column's collation.
                    string sql =
                        @"IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = 'dbo' AND  TABLE_NAME = 'HA_PoolMembers')
                            BEGIN
                        SELECT 0
                            END
                        ELSE
                            BEGIN 
                                SELECT Count(*) as Result FROM HA_PoolMembers (nolock) m WHERE m.HostName = @hostName AND m.PoolId is not null
                            END";

                    using (var cmd = _dbHelper.CreateSqlCommand(sql, conn))
                    {
                        IDbDataParameter hostNameParameter = cmd.CreateParameter();
                        hostNameParameter.ParameterName = "@hostName";
                        // A null host name is sent as an empty string. The parameter keeps the
                        // name out of the SQL text.
                        hostNameParameter.Value = (object)machineName ?? string.Empty;
                        cmd.Parameters.Add(hostNameParameter);

                        // True only if a first row exists and its first column is above zero.
                        // Example: a host listed twice with a pool gives a count of 2, so the
                        // result is true.
                        using (var reader = cmd.ExecuteReader())

                            return (reader.Read() && reader.GetInt32(0) > 0);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Database connection failed. Cannot get PoolMember from the DB. Returning False",
                    ErrCode.From(1000, ex));
                // A bare throw keeps the original stack trace, so callers see the underlying
                // exception.
                throw;
            }
        }
    }
}
