/*
 * Reads one pool's configuration and runtime state from HA_PoolsView. GetPoolInfo wraps the select
 * in an existence check for the view and the HA_Pools table, reads at most one row, and maps it in
 * two steps: CreatePoolConfigurationFromReader builds the settings, then CreatePoolInfoFromReader
 * adds status and master member around them. Null is returned when no row is read.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.HighAvailability.Contract.Model;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.HighAvailability.Api.DataAccess
{
    public class PoolReadOperationsDal : SqlDal, IPoolReadOperationsDal
    {
        /// <summary>
        /// Base select without a filter; callers append their own WHERE clause.
        /// </summary>
        protected const string SelectPoolsQuery = @"
SELECT PoolId, PoolMasterMemberId, PoolType, DisplayName, Enabled,
	   CurrentStatus, CurrentStatusTimestamp, 
	   IntervalMemberDown, IntervalPoolTask, IntervalSuicideRule, FailBackEnabled
  FROM dbo.HA_PoolsView";

        /// <summary>
        /// {0} receives the complete select, which runs only when the view and the table both
        /// exist.
        /// </summary>
        private const string PoolsViewCheck = @"
IF EXISTS(SELECT * FROM [dbo].[sysobjects] WHERE id = OBJECT_ID(N'[dbo].[HA_PoolsView]') AND type in (N'V')) 
          AND EXISTS(SELECT * FROM [dbo].[sysobjects] WHERE id = OBJECT_ID(N'dbo.HA_Pools') AND type in (N'U'))
BEGIN
  {0}
END";


        /// <summary>
        /// Defaults to the SqlHelper-backed storage.
        /// </summary>
        public PoolReadOperationsDal()
            : this(new SqlDataStorage())
        {
        }
        
        
        public PoolReadOperationsDal(ISqlDataStorage sqlDataStorage) : base(sqlDataStorage)
        {
        }

        /// <summary>
        /// The pool id is sent as a typed Int parameter, and only the first row returned is mapped.
        /// </summary>
        public PoolInfo GetPoolInfo(int poolId)
        {
            var commandText = String.Format(PoolsViewCheck, 
                                            SelectPoolsQuery + @" WHERE PoolId = @poolId");
            using (var command = SqlDataStorage.GetTextCommand(commandText))
            {
                command.Parameters.Add("@poolId", SqlDbType.Int).Value = poolId;

                using (var reader = SqlDataStorage.ExecuteReader(command))
                {
                    if (reader.Read())
                    {
                        var poolConfiguration = CreatePoolConfigurationFromReader(reader);
                        return CreatePoolInfoFromReader(poolId, poolConfiguration, reader);
                    }
                }
            }

            return null;
        }

        protected static PoolInfo CreatePoolInfoFromReader(int poolId, PoolConfiguration poolConfiguration, IDataReader reader)
        {
            // A null CurrentStatus becomes PoolStatus value 0, while a null master member id stays
            // null.
            var poolInfo = new PoolInfo(poolId, poolConfiguration)
            {
                CurrentStatus = (PoolStatus)(reader.GetNullableInt32("CurrentStatus") ?? 0),
                PoolMasterId = reader.GetNullableInt32("PoolMasterMemberId"),
            };

            return poolInfo;
        }

        /// <summary>
        /// Interval columns hold whole seconds; for example, an IntervalMemberDown of 120 becomes a
        /// two-minute TimeSpan.
        /// </summary>
        protected static PoolConfiguration CreatePoolConfigurationFromReader(IDataReader reader)
        {
            var poolType = reader.GetString("PoolType");
            var displayName = reader.GetString("DisplayName");
            var poolConfiguration = new PoolConfiguration(poolType, displayName)
            {
                IsEnabled = reader.GetBoolean("Enabled"),
                IntervalMemberDown = TimeSpan.FromSeconds(reader.GetInt32("IntervalMemberDown")),
                IntervalPoolTask = TimeSpan.FromSeconds(reader.GetInt32("IntervalPoolTask")),
                IntervalSuicideRule = TimeSpan.FromSeconds(reader.GetInt32("IntervalSuicideRule")),
                IsFailBackEnabled = reader.GetBoolean("FailBackEnabled")
            };

            return poolConfiguration;
        }
    }
}
