/*
 * Counts additional polling engines and scalability engines with direct SQL queries against the
 * Orion database. Each method opens its own connection through the database helper, runs one
 * query, logs the counts at info level and returns them. Nothing is cached between calls.
 */
using System;
using System.Data;
using ValteMex.Administration.Common.Wrappers;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.SystemInfoCollector
{
    public class ScalabilityEnginesCountProvider : IScalabilityEnginesCountProvider
    {
        /// <summary>
        /// Returns one row with two scalar subqueries: non-free additional engines in column 0 and
        /// free ones (IsFree = 1) in column 1. The ordinal constants below read these columns, so
        /// they must follow the SELECT order.
        /// </summary>
        private const string PollersCountQuery = @"select(select count(*) from Engines where ServerType = 'Additional' and IsFree = 0) as AdditionalPollersCount,
            (select count(*) from Engines where ServerType = 'Additional' and IsFree = 1) as FreePollersCount";
        private const int AdditionalPollersCountColumn = 0;
        private const int FreePollersCountColumn = 1;
        
        /// <summary>
        /// Adds the OrionServers rows that are not the main poller to the HA pool members whose
        /// type ends in "Standby". UNION ALL keeps duplicates, so an ID found in both sources is
        /// counted twice. For example, 2 such servers and 1 standby member give 3.
        /// </summary>
        private const string scalabilityEnginesCountQuery = @"SELECT COUNT(*) FROM (SELECT OrionServerID AS ID FROM OrionServers WHERE ServerType <> 'MainPoller' 
            UNION ALL 
            SELECT PoolMemberId as ID FROM dbo.[HA_PoolMembers] WHERE PoolMemberType LIKE '%Standby') as tbl";

        private readonly IDatabaseHelperWrapper databaseHelper;
        private readonly ILogger logger;

        public ScalabilityEnginesCountProvider(IDatabaseHelperWrapper databaseHelper, ILoggerFactory loggerFactory)
        {
            Require.NotNull(databaseHelper, nameof(databaseHelper));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.databaseHelper = databaseHelper;
            this.logger = loggerFactory.Create(this);
        }

        public ScalabilityEnginesCount GetNumberOfPollers()
        {
            using (var connection = databaseHelper.CreateConnectionWithRefreshAndRetry())
            using (var command = databaseHelper.CreateSqlCommand(PollersCountQuery, connection))
            using (var reader = command.ExecuteReader())
            {
                // Scalar subqueries always produce exactly one row, so the Read result is not
                // checked. An Engines table with no matching rows yields 0 and 0.
                reader.Read();

                var scalabilityEnginesCount = new ScalabilityEnginesCount
                {
                    AdditionalPollersCount = reader.GetInt32(AdditionalPollersCountColumn),
                    FreePollersCount = reader.GetInt32(FreePollersCountColumn)
                };
                logger.Info($"Detected {scalabilityEnginesCount.AdditionalPollersCount} additional pollers and {scalabilityEnginesCount.FreePollersCount} free pollers in database.");
                return scalabilityEnginesCount;
            }
        }

        public int GetNumberOfScalabilityEngines()
        {
            using (var connection = databaseHelper.CreateConnectionWithRefreshAndRetry())
            using (var command = databaseHelper.CreateSqlCommand(scalabilityEnginesCountQuery, connection))
            {
                command.CommandText = scalabilityEnginesCountQuery;
                command.CommandType = CommandType.Text;
                // ExecuteScalar returns the single COUNT(*) value, and Convert.ToInt32 unboxes it
                // to an int.
                var numberOfScalabilityEngines = Convert.ToInt32(command.ExecuteScalar());
                logger.Info($"Detected {numberOfScalabilityEngines} scalability engines in database.");
                return numberOfScalabilityEngines;
            }
        }
    }
}
