/*
 * Lists column-store partitions and truncates, merges or splits them through the flow storage
 * controller. Listing opens its own connection, while every change runs on the connection of a
 * caller-supplied transaction. Each change method builds a stored-procedure command and sets the
 * timeout and parameters. It executes nothing if the token is already cancelled, and otherwise
 * registers cmd.Cancel for the duration of execution. Both truncate methods first check that the
 * command timeout covers the server-side maximum truncate duration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using ValteMex.Logging;
using ValteMex.Netflow.Contracts.FlowStorage;

namespace ValteMex.Netflow.Common.FlowStorage
{
	/// <summary>
	/// Data Access Layer for management Partitions of ColumnStore Table
	/// </summary>
	public class ColumnStorePartitionsDAL : IColumnStorePartitionsDAL
	{
		private const int UnlimitedCommandTimeoutInSec = 0; // value 0 indicates no limit, any larger value is allowed

		private static readonly Log Log = new Log();

		private readonly IFlowStorageController flowStorage;

		public ColumnStorePartitionsDAL(IFlowStorageController flowStorageController)
		{
			flowStorage = flowStorageController;
		}

		/// <summary>
		/// The controller opens the reader with CommandBehavior.CloseConnection, so disposing the
		/// reader here also closes its connection. An empty view returns an empty list.
		/// </summary>
		public ICollection<DatabasePartitionInfo> GetAllPartitions(int commandTimeoutInSecs)
		{
			var partitions = new List<DatabasePartitionInfo>();
			using (var command = flowStorage.GetTextCommand(
				@"SELECT [PartitionNumber], [PartitionBoundary], [RowCount] FROM [dbo].[NetFlowAllPartitions_View] ORDER BY [PartitionNumber]"))
			{
				command.CommandTimeout = commandTimeoutInSecs;
				using (var reader = flowStorage.ExecuteReader(command))
				{
					while (reader.Read())
					{
						// A DBNull boundary becomes null rather than throwing in
						// Convert.ToDateTime.
						partitions.Add(new DatabasePartitionInfo
						{
							PartitionNumber = Convert.ToInt32(reader["PartitionNumber"]),
							PartitionBoundary = reader["PartitionBoundary"] == DBNull.Value
								? null
								: Convert.ToDateTime(reader["PartitionBoundary"]),
							RowCount = Convert.ToInt64(reader["RowCount"]),
						});
					}
				}

				Log.DebugFormat("Retrieved info about {0} partition(s).", partitions.Count);
				return partitions;
			}
		}

		/// <summary>
		/// Targets the partition by its exact boundary date. The stored procedure runs through
		/// ExecuteScalar, and its result is discarded.
		/// </summary>
		public void TruncatePartitionWithBoundaryDate(IDbTransaction transaction, DateTime boundaryDate,
			int commandTimeoutInSecs, int truncateOperationMaxDurationInMinutes, bool forceAfterTimeout,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			Log.DebugFormat("Truncating partition with boundary date {0:d}, timeout {1}s, truncateOperationMaxDuration {2}m, forceAfterTimeout {3}",
				boundaryDate, commandTimeoutInSecs, truncateOperationMaxDurationInMinutes, forceAfterTimeout);

			// Throws ArgumentException before any command is created, so a bad timeout pair never
			// reaches the database.
			ValidateTruncateTimeouts(commandTimeoutInSecs, truncateOperationMaxDurationInMinutes);

			using (var cmd = flowStorage.GetStoredProcCommand("dbo.swsp_NetFlowTruncatePartitionWithBoundaryDate"))
			{
				cmd.CommandTimeout = commandTimeoutInSecs;
				cmd.Parameters.AddWithValue("@BoundaryDate", boundaryDate);
				cmd.Parameters.AddWithValue("@TimeoutInMinutes", truncateOperationMaxDurationInMinutes);
				cmd.Parameters.AddWithValue("@ForceAfterTimeout", forceAfterTimeout);

				// An already-cancelled token makes the method return silently, without an
				// exception or any database call.
				if (!cancellationToken.IsCancellationRequested)
				{
					// Disposing the registration after execution ensures that a later cancellation
					// no longer calls Cancel on the disposed command.
					using (cancellationToken.Register(() => cmd.Cancel()))
					{
						flowStorage.ExecuteScalar(cmd, transaction.Connection, transaction);
					}
				}
			}
		}

		/// <summary>
		/// Works like the boundary-date variant, but passes a date inside the partition and uses
		/// ExecuteNonQuery.
		/// </summary>
		public void
			TruncatePartitionContainingDate(IDbTransaction transaction, DateTime dateInsidePartition,
			int commandTimeoutInSecs, int truncateOperationMaxDurationInMinutes, bool forceAfterTimeout,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			Log.DebugFormat("Truncating data for partition containing date {0:d}, timeout {1}s, truncateOperationMaxDuration {2}m, forceAfterTimeout {3}",
				dateInsidePartition, commandTimeoutInSecs, truncateOperationMaxDurationInMinutes, forceAfterTimeout);

			ValidateTruncateTimeouts(commandTimeoutInSecs, truncateOperationMaxDurationInMinutes);

			using (var cmd = flowStorage.GetStoredProcCommand("dbo.swsp_NetFlowTruncatePartitionContainingDate"))
			{
				cmd.CommandTimeout = commandTimeoutInSecs;
				cmd.Parameters.AddWithValue("@Date", dateInsidePartition);
				cmd.Parameters.AddWithValue("@TimeoutInMinutes", truncateOperationMaxDurationInMinutes);
				cmd.Parameters.AddWithValue("@ForceAfterTimeout", forceAfterTimeout);

				if (!cancellationToken.IsCancellationRequested)
				{
					using (cancellationToken.Register(() => cmd.Cancel()))
					{
						flowStorage.ExecuteNonQuery(cmd, transaction.Connection, transaction);
					}
				}
			}
		}

		/// <summary>
		/// Unlike the truncate methods, it performs no timeout check, so any commandTimeoutInSecs
		/// is passed as is.
		/// </summary>
		public void MergePartition(IDbTransaction transaction, DateTime boundaryDate, int commandTimeoutInSecs,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			Log.DebugFormat("Merging partition with range boundary {0:d}, timeout {1}s", boundaryDate, commandTimeoutInSecs);
			using (var cmd = flowStorage.GetStoredProcCommand("dbo.swsp_NetFlowMergePartition"))
			{
				cmd.CommandTimeout = commandTimeoutInSecs;
				cmd.Parameters.AddWithValue("@range", boundaryDate);

				if (!cancellationToken.IsCancellationRequested)
				{
					using (cancellationToken.Register(() => cmd.Cancel()))
					{
						flowStorage.ExecuteNonQuery(cmd, transaction.Connection, transaction);
					}
				}
			}
		}

		public void SplitPartition(IDbTransaction transaction, DateTime partitionBoundaryDate, int commandTimeoutInSecs,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			Log.DebugFormat("Splitting partition with boundary date {0}, timeout {1}s", partitionBoundaryDate, commandTimeoutInSecs);
			using (SqlCommand cmd = flowStorage.GetStoredProcCommand("dbo.swsp_NetFlowSplitPartition"))
			{
				cmd.CommandTimeout = commandTimeoutInSecs;
				cmd.Parameters.AddWithValue("@range", partitionBoundaryDate);

				if (!cancellationToken.IsCancellationRequested)
				{
					using (cancellationToken.Register(() => cmd.Cancel()))
					{
						flowStorage.ExecuteNonQuery(cmd, transaction.Connection, transaction);
					}
				}
			}
		}

		/// <summary>
		/// For example, a 300 s command timeout with a 10 minute truncate limit (600 s) throws,
		/// while 900 s or 0 (unlimited) passes.
		/// </summary>
		private void ValidateTruncateTimeouts(int commandTimeoutInSec, int truncateOperationMaxDurationInMinutes)
		{
			var truncateOperationMaxDurationInSecs = truncateOperationMaxDurationInMinutes * 60;
			if (commandTimeoutInSec != UnlimitedCommandTimeoutInSec && commandTimeoutInSec < truncateOperationMaxDurationInSecs)
			{
				throw new ArgumentException($"Command timeout {commandTimeoutInSec} seconds is smaller then the wait timeout for truncate operation {truncateOperationMaxDurationInMinutes} minutes ({truncateOperationMaxDurationInSecs} seconds). Command timeout must be always bigger.");
			}
		}
	}
}
