/*
 * Loads the progress records of lazy upgrades from the LazyUpgradeStatus table. It first checks
 * that the table exists, so a database without it yields an empty result instead of a failing
 * query. Both the existence check and the load can run on a connection the caller passes in or,
 * when that is null, on a command executed through SqlHelper. Each row becomes a LazyUpgradeStatus
 * by reading columns by position, so the SELECT list and the reader must stay in the same order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Upgrade;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class LazyUpgradeStatusDAL : ILazyUpgradeStatusDAL
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Passes null, so both the table check and the load go through SqlHelper rather than a
        /// caller connection.
        /// </summary>
        public IEnumerable<LazyUpgradeStatus> GetAllLazyUpgrades()
        {
            return GetAllLazyUpgrades(null);
        }

        /// <summary>
        /// Returns true exactly when sys.objects holds a user table (type U) named
        /// dbo.LazyUpgradeStatus; the query yields one row in that case and none otherwise, so
        /// reading a single row is enough.
        /// </summary>
        public bool ExistsSourceTable(IDbConnection connection)
        {
            string sql = @"
SELECT 1 WHERE EXISTS
(
    SELECT * FROM sys.objects 
    WHERE 
        object_id = OBJECT_ID(N'[dbo].[LazyUpgradeStatus]', N'U')
)";

            // A supplied connection is used as is, so it has to be open already; commands created
            // from it are not routed through SqlHelper.
            if (connection != null)
            {
                using (IDbCommand sqlCommand = connection.CreateCommand())
                {
                    sqlCommand.CommandText = sql;
                    sqlCommand.CommandType = CommandType.Text;

                    using (var reader = sqlCommand.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }
            else
            {
                using (SqlCommand command = SqlHelper.GetTextCommand(sql))
                {
                    using (IDataReader reader = SqlHelper.ExecuteReader(command))
                    {
                        if (reader.Read())
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }
        }

        public IEnumerable<LazyUpgradeStatus> GetAllLazyUpgrades(IDbConnection connection)
        {
            log.Debug("Start of GetAllLazyUpgrades");
            // Skipping the query when the table is missing avoids an error from selecting from an
            // object that does not exist.
            if (!ExistsSourceTable(connection))
            {
                return Enumerable.Empty<LazyUpgradeStatus>();
            }

            string sql = @"
SELECT [ID]
      ,[TypeID]
      ,[Description]
      ,[StartDateUtc]
      ,[LastUpdateDateUtc]
      ,[EndDateUtc]
      ,[InitialTotalRowCount]
      ,[MigratedRowCount]
      ,[TargetVersion]
FROM [dbo].[LazyUpgradeStatus]";

            List<LazyUpgradeStatus> lazyUpgradesStatuses = new List<LazyUpgradeStatus>();
            if (connection == null)
            {
                using (SqlCommand command = SqlHelper.GetTextCommand(sql))
                {
                    using (IDataReader reader = SqlHelper.ExecuteReader(command))
                    {
                        while (reader.Read())
                        {
                            LazyUpgradeStatus lazyUpgradeStatus = ReadRow(reader);
                            lazyUpgradesStatuses.Add(lazyUpgradeStatus);
                        }
                    }
                }
            }
            else
            {
                using (IDbCommand sqlCommand = connection.CreateCommand())
                {
                    sqlCommand.CommandText = sql;
                    sqlCommand.CommandType = CommandType.Text;

                    using (var reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            LazyUpgradeStatus lazyUpgradeStatus = ReadRow(reader);
                            lazyUpgradesStatuses.Add(lazyUpgradeStatus);
                        }
                    }
                }
            }

            log.Debug("End of GetAllLazyUpgrades");
            return lazyUpgradesStatuses;
        }

        /// <summary>
        /// Ordinals 0 to 8 follow the SELECT list in GetAllLazyUpgrades: ID and TypeID as GUIDs,
        /// the description, three nullable UTC dates, two 64-bit row counts, and the target version
        /// as a 32-bit integer.
        /// </summary>
        private static LazyUpgradeStatus ReadRow(IDataReader reader)
        {
            Guid id = reader.GetGuid(0);
            Guid typeId = reader.GetGuid(1);
            string description = reader.GetString(2);
            // Only the three date columns are checked for DBNull and become null in that case; the
            // other columns are read directly.
            DateTime? startDateUtc = reader.IsDBNull(3) ? null : reader.GetDateTime(3);
            DateTime? lastUpdateDateUtc = reader.IsDBNull(4) ? null : reader.GetDateTime(4);
            DateTime? endDateUtc = reader.IsDBNull(5) ? null : reader.GetDateTime(5);
            long initialTotalRowCount = reader.GetInt64(6);
            long migratedRowCount = reader.GetInt64(7);
            int targetVersion = reader.GetInt32(8);

            return new LazyUpgradeStatus(id, typeId, description, startDateUtc, lastUpdateDateUtc, endDateUtc, initialTotalRowCount, migratedRowCount, targetVersion);
        }
    }
}
