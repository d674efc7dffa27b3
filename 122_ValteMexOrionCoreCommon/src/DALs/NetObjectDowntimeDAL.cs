/*
 * Records each entity's state history as intervals in the NetObjectDowntime table: a row runs from
 * DateTimeFrom to DateTimeUntil, and a null DateTimeUntil marks the current, open state. Writing a
 * new state closes the entity's open row at the new start time and opens a row for the new state.
 * The single-item Insert does this with one script; the batch Insert splits items into rounds and
 * hands each to InsertWithoutDuplicates, which bulk copies it into a temp table and merges it in
 * one transaction. Reads return rows overlapping a window, clipped to it, and all times are
 * converted to UTC.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Data;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class NetObjectDowntimeDAL : INetObjectDowntimeDAL
    {
        static readonly Log log = new Log();

        public void Insert(NetObjectDowntime item)
        {
            if (item == null)
            {
                throw new ArgumentNullException($"NetObjectItem is null");
            }

            // The open row is closed first, then the new row is added only when none exists with
            // the same entity, type and start time; @inserted reports which happened.
            using (var cmd = SqlHelper.GetTextCommand(@"
                        SET @inserted = 0
                        UPDATE [NetObjectDowntime] SET [DateTimeUntil] = @DateTimeFrom
                        WHERE EntityId = @EntityId AND EntityType = @EntityType AND DateTimeUntil IS NULL;

                        IF NOT EXISTS(SELECT [EntityId] FROM [NetObjectDowntime] WHERE [EntityId] = @EntityId AND [DateTimeFrom] = @DateTimeFrom AND [EntityType] = @EntityType)
                        BEGIN
                           INSERT INTO [NetObjectDowntime] (EntityId, NodeId, DateTimeFrom, DateTimeUntil, [State] ,EntityType)
                           VALUES (@EntityId, @NodeId, @DateTimeFrom, NULL, @State, @EntityType);
                           SET @inserted = 1;
                        END"))
            {
                // ToUniversalTime treats a value of Unspecified kind as local time and shifts it.
                cmd.Parameters.Add("@DateTimeFrom", SqlDbType.DateTime).Value = item.DateTimeFrom.ToUniversalTime();
                cmd.Parameters.Add("@EntityId", SqlDbType.VarChar).Value = item.EntityID;
                cmd.Parameters.Add("@NodeId", SqlDbType.Int).Value = item.NodeID;
                cmd.Parameters.Add("@EntityType", SqlDbType.VarChar).Value = item.EntityType;
                cmd.Parameters.Add("@State", SqlDbType.TinyInt).Value = (byte)item.StatusID;
                var inserted = cmd.Parameters.Add("@inserted", SqlDbType.Bit);
                inserted.Direction = ParameterDirection.Output;

                SqlHelper.ExecuteNonQuery(cmd);
                // A null or DBNull output counts as not inserted and leads to the duplicate
                // warning.
                bool insertedValue = inserted.Value != null && inserted.Value != DBNull.Value ? Convert.ToBoolean(inserted.Value) : false;
                if (!insertedValue)
                {
                    log.WarnFormat("Can't insert duplicate record for NetObjectDowntime EntityType: {0}, EntityId: {1}, NodeId: {2}, DateTimeFrom: {3}", item.EntityType, item.EntityID, item.NodeID, item.DateTimeFrom.ToString("yyy-MM-dd HH:mm"));
                }
            }
        }

        public void Insert(IEnumerable<NetObjectDowntime> items)
        {
            // Grouped by entity so each round can take one item per entity: the MERGE matches
            // source rows to an entity's single open row, and two source rows updating the same
            // target row make MERGE raise an error.
            var itemsByDistinctEntityId = items.GroupBy(x => new { x.EntityType, x.EntityID });
            IEnumerable<NetObjectDowntime> currentItems = null;
            int group = 0;
            do
            {
                // Round n takes the nth item of every group, keeping input order within an entity.
                // Example: items A1, A2, B1 give round 0 {A1, B1}, round 1 {A2}, then an empty
                // round 2 that ends the loop after an early-returning call. The query is lazy and
                // is evaluated again by Any().
                currentItems = itemsByDistinctEntityId
                    .Select(x => x.Skip(group).FirstOrDefault())
                    .Where(x => x != null);

                InsertWithoutDuplicates(currentItems);
                group++;
            } while (currentItems.Any());
        }

        private void InsertWithoutDuplicates(IEnumerable<NetObjectDowntime> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            var itemCollection = items.ToList();

            if (itemCollection.Count < 1)
            {
                return;
            }

            // The temp table lives only on this connection, so creating it, bulk copying into it
            // and merging from it must all share this connection and transaction.
            using (SqlConnection connection = DatabaseFunctions.CreateConnection())
            {
                using (var transaction = connection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    // XACT_ABORT ON makes any runtime error in the batch roll back the
                    // transaction. The table is created if this session lacks it and otherwise
                    // truncated, so leftover rows cannot leak into this merge; its primary key
                    // rejects two items with the same start time, entity and type.
                    using (var command = SqlHelper.GetTextCommand(@"
SET NOCOUNT, XACT_ABORT ON;

IF OBJECT_ID('tempdb..#DownTimeEntitiesToMerge') IS NULL
CREATE TABLE #DownTimeEntitiesToMerge
(	    
	[EntityId] [varchar](50) COLLATE DATABASE_DEFAULT NOT NULL,
	[NodeId] [int] NOT NULL,
	[DateTimeFrom] [datetime] NOT NULL,
	[DateTimeUntil] [datetime] NULL,
	[State] [tinyint] NOT NULL,
	[EntityType] [varchar](255) COLLATE DATABASE_DEFAULT NOT NULL
PRIMARY KEY CLUSTERED 
(
	[DateTimeFrom] ASC,
	[EntityId] ASC,
	[EntityType] ASC
)
)
ELSE
BEGIN
    TRUNCATE TABLE #DownTimeEntitiesToMerge
END"))
                    {
                        SqlHelper.ExecuteNonQuery(command, connection, transaction);
                    }

                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Temp table #DownTimeEntitiesToMerge created and {0} states will be merged.", itemCollection.Count);
                    }

                    // Rows are streamed through the property accessor, and TableLock takes a bulk
                    // update lock on the temp table for the copy.
                    using (var reader = new EnumerableDataReader<NetObjectDowntime>(GetNetObjectDowntimePropertyAccessor(), itemCollection))
                    {
                        SqlHelper.ExecuteBulkCopy("#DownTimeEntitiesToMerge", reader, connection, transaction, SqlBulkCopyOptions.TableLock);
                    }

                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Bulk insert of {0} states to merge finished.", itemCollection.Count);
                    }

                    // For each incoming row, MERGE finds the entity's open row: if both start time
                    // and state differ it closes that row at the incoming start, if no open row
                    // exists it inserts the incoming row as open, otherwise nothing changes.
                    // OUTPUT tags inserts 1 and updates 2, and the following INSERT adds a new
                    // open row for each update, starting at the closed row's DateTimeUntil with
                    // the incoming state. Example: open E from 10:00 Up plus incoming E at 10:05
                    // Down gives E 10:00-10:05 Up and E from 10:05 Down, counted once.
                    using (var command = SqlHelper.GetTextCommand(@"
DECLARE @mergeOutput TABLE
(
	[MergeAction] [int], 
	[EntityId] [varchar](50) NOT NULL,
	[NodeId] [int] NOT NULL,
	[DateTimeFrom] [datetime] NOT NULL,
	[DateTimeUntil] [datetime] NULL,
	[State] [tinyint] NOT NULL,
	[EntityType] [varchar](255) NOT NULL
)

MERGE dbo.NetObjectDowntime WITH ( ROWLOCK, SERIALIZABLE ) AS nod
USING #DownTimeEntitiesToMerge AS detm ON  
	nod.EntityId = detm.EntityId AND 
	nod.EntityType = detm.EntityType AND
	nod.DateTimeUntil IS NULL
WHEN MATCHED AND 
(
    nod.DateTimeFrom <> detm.DateTimeFrom AND
    nod.State <> detm.State
) THEN UPDATE SET 
	nod.DateTimeUntil = detm.DateTimeFrom
WHEN NOT MATCHED BY TARGET THEN INSERT VALUES 
(
	detm.EntityId,
	detm.NodeId,
	detm.DateTimeFrom,
	NULL,
	detm.State,
	detm.EntityType 
)
OUTPUT CASE $action WHEN N'INSERT' THEN 1 WHEN N'UPDATE' THEN 2 ELSE 3 END, inserted.* INTO @mergeOutput;

INSERT INTO dbo.NetObjectDowntime 
SELECT mo.EntityId, mo.NodeId, mo.DateTimeUntil, NULL, detm.State, mo.EntityType 
FROM @mergeOutput mo JOIN #DownTimeEntitiesToMerge detm ON mo.EntityId = detm.EntityId AND mo.EntityType = detm.EntityType AND mo.DateTimeUntil = detm.DateTimeFrom
WHERE mo.MergeAction = 2

SELECT COUNT(*) FROM @mergeOutput WHERE MergeAction IN (1,2)"))
                    {
                        int result;
                        try
                        {
                            // Only this step is wrapped for logging; on failure the transaction
                            // stays uncommitted and is rolled back when disposed, and the
                            // exception is rethrown. The count covers merge inserts and updates,
                            // not the follow-up inserts.
                            result = Convert.ToInt32(SqlHelper.ExecuteScalar(command, connection, transaction));
                            transaction.Commit();
                        }
                        catch (Exception ex)
                        {
                            log.ErrorFormat("Merge of {0} condition states failed. {1}", itemCollection.Count, ex);
                            throw;
                        }

                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Merge finished. {0} rows were inserted or updated.", result);
                        }
                    }
                }
            }
        }

        public IEnumerable<NetObjectDowntime> GetNetObjectDowntime(string entityId, DateTime startDateTime, string entityType)
        {
            return GetNetObjectDowntimeFromDB(entityId, startDateTime, null, entityType);
        }

        public IEnumerable<NetObjectDowntime> GetNetObjectDowntime(string entityId, DateTime startDateTime, DateTime finalDateTime, string entityType)
        {
            return GetNetObjectDowntimeFromDB(entityId, startDateTime, finalDateTime, entityType);
        }

        private IEnumerable<NetObjectDowntime> GetNetObjectDowntimeFromDB(string entityId, DateTime startDateTime, DateTime? finalDateTime, string entityType)
        {
            var result = new List<NetObjectDowntime>();

            var sql = new StringBuilder();
            sql.Append(@"SELECT [EntityId]
                                  ,[NodeId]
                                  ,[DateTimeFrom] 
                                  ,[DateTimeUntil]
                                  ,[State]
                                  ,[EntityType]
	                        FROM [NetObjectDowntime] WITH(NOLOCK)
	                        WHERE EntityId = @EntityId AND EntityType = @EntityType");

            // With an end time, a row is kept unless it starts after the window or ended before
            // it, so any overlap counts. Without one, a row is kept if it starts at or after the
            // start, is still open, or ends after the start.
            sql.Append(finalDateTime.HasValue ?
                            " AND NOT (DateTimeFrom > @DateTimeUntil OR (DateTimeUntil IS NOT NULL AND DateTimeUntil < @DateTimeFrom))" :
                            " AND (DateTimeFrom >= @DateTimeFrom OR DateTimeUntil IS NULL OR DateTimeUntil > @DateTimeFrom)");

            sql.Append(" ORDER BY DateTimeFrom ASC");

            using (var cmd = SqlHelper.GetTextCommand(sql.ToString()))
            {
                cmd.Parameters.Add("@EntityId", SqlDbType.VarChar).Value = entityId;
                cmd.Parameters.Add("@EntityType", SqlDbType.VarChar).Value = entityType;
                cmd.Parameters.Add("@DateTimeFrom", SqlDbType.DateTime).Value = startDateTime.ToUniversalTime();

                if (finalDateTime.HasValue)
                {
                    cmd.Parameters.Add("@DateTimeUntil", SqlDbType.DateTime).Value = finalDateTime.Value.ToUniversalTime();
                }

                DateTime startUtc = startDateTime.ToUniversalTime();
                DateTime? finalUtc = finalDateTime.HasValue ? finalDateTime.Value.ToUniversalTime() : null;

                using (var reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        // An open row ends at finalUtc, which stays null when no end time was
                        // given, and a closed row ending past the window is cut to finalUtc; the
                        // start is likewise raised to startUtc. Example: a row 09:00-11:00 read
                        // with window 10:00-10:30 comes back as 10:00-10:30.
                        DateTime? downtimeFinal = reader.IsDBNull(3) ? finalUtc : (finalUtc.HasValue && reader.GetDateTime(3) > finalUtc.Value ? finalUtc.Value : reader.GetDateTime(3));

                        result.Add(new NetObjectDowntime
                        {
                            EntityID = reader.GetString(0),
                            NodeID = reader.GetInt32(1),
                            DateTimeFrom = reader.GetDateTime(2) < startUtc ? startUtc : reader.GetDateTime(2),
                            DateTimeUntil = downtimeFinal,
                            StatusID = reader.GetByte(4),
                            EntityType = reader.GetString(5)
                        });
                    }
                }
            }

            return result;
        }

        public void DeleteDowntimeObjects(string entityId, string entityType)
        {
            if (entityId == null || entityType == null)
            {
                throw new ArgumentNullException("EntityId or EntityType are null");
            }

            var sql = new StringBuilder();
            sql.Append("DELETE FROM NetObjectDowntime ");

            // For nodes, every row with that NodeId is deleted whatever its entity type, so other
            // entities recorded under the node lose their rows too; entityId must then hold the
            // numeric node ID for the Int parameter.
            if (entityType == "Orion.Nodes")
            {
                sql.Append("WHERE NodeId = @NodeId");
            }
            else
            {
                sql.Append("WHERE EntityType = @EntityType AND EntityId = @EntityId");
            }

            using (var cmd = SqlHelper.GetTextCommand(sql.ToString()))
            {
                if (entityType == "Orion.Nodes")
                {
                    cmd.Parameters.Add("@NodeId", SqlDbType.Int).Value = entityId;
                }
                else
                {
                    cmd.Parameters.Add("@EntityType", SqlDbType.VarChar).Value = entityType;
                    cmd.Parameters.Add("@EntityId", SqlDbType.VarChar).Value = entityId;
                }

                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Columns are listed in the same order as the temp table's columns, which the bulk copy
        /// fills; times are converted to UTC as in the other writes.
        /// </summary>
        internal SinglePropertyAccessor<NetObjectDowntime> GetNetObjectDowntimePropertyAccessor()
        {
            return new SinglePropertyAccessor<NetObjectDowntime>().
                AddColumn("EntityId", state => state.EntityID).
                AddColumn("NodeId", state => state.NodeID).
                AddColumn("DateTimeFrom", state => state.DateTimeFrom.ToUniversalTime()).
                AddColumn("DateTimeUntil", state => state.DateTimeUntil.HasValue ? state.DateTimeUntil.Value.ToUniversalTime() : (DateTime?)null).
                AddColumn("State", state => state.StatusID).
                AddColumn("EntityType", state => state.EntityType);
        }
    }
}
