using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;

namespace ValteMex.Netflow.Contracts.FlowStorage
{
    /// <summary>
    /// Partition maintenance for the column-store flow table.
    /// </summary>
    public interface IColumnStorePartitionsDAL
    {
        /// <summary>
        /// Returns every partition; the boundary may be null.
        /// </summary>
        ICollection<DatabasePartitionInfo> GetAllPartitions(int commandTimeoutInSecs);
        
        /// <summary>
        /// Merges the two partitions with given boundary date
        /// into a single partition.  The given boundary date is
        /// then removed from the partition function.
        /// </summary>
        /// <param name="transaction">Transaction - REQUIRED</param>
        /// <param name="boundaryDate">Boundary date</param>
        /// <param name="commandTimeoutInSecs">Command timeout in seconds</param>
        void MergePartition(IDbTransaction transaction, DateTime boundaryDate, int commandTimeoutInSecs, CancellationToken cancellationToken = default);
        
        /// <summary>
        /// Splits a partition with the given boundary date.
        /// </summary>
        /// <param name="transaction">Transaction - REQUIRED</param>
        /// <param name="partitionBoundaryDate">Partition boundary date</param>
        /// <param name="commandTimeoutInSecs">Command timeout in seconds</param>
        void SplitPartition(IDbTransaction transaction, DateTime partitionBoundaryDate, int commandTimeoutInSecs, CancellationToken cancellationToken = default);

        /// <summary>
        /// Truncates a partition with the given boundary date.
        /// </summary>
        /// <param name="transaction">Transaction - REQUIRED</param>
        /// <param name="boundaryDate">Partition boundary date</param>
        /// <param name="commandTimeoutInSecs">Command timeout in seconds</param>
        /// <param name="truncateOperationMaxDurationInMinutes">Defined limit for truncate operation</param>
        /// <param name="forceAfterTimeout">Flag if we want to force run maintenance after timeout specified by truncateOperationMaxDurationInMinutes</param>
        void TruncatePartitionWithBoundaryDate(IDbTransaction transaction, DateTime boundaryDate, int commandTimeoutInSecs, int truncateOperationMaxDurationInMinutes, bool forceAfterTimeout, CancellationToken cancellationToken = default);

        /// <summary>
        /// Truncates the partition containing the given date.
        /// </summary>
        /// <param name="transaction">Transaction</param>
        /// <param name="dateInsidePartition">Date inside the partition</param>
        /// <param name="commandTimeoutInSecs">Command timeout in seconds</param>
        /// <param name="truncateOperationMaxDurationInMinutes">Defined limit for truncate operation</param>
        /// <param name="forceAfterTimeout">Flag if we want to force run maintenance after timeout specified by truncateOperationMaxDurationInMinutes</param>
        void TruncatePartitionContainingDate(IDbTransaction transaction, DateTime dateInsidePartition, int commandTimeoutInSecs, int truncateOperationMaxDurationInMinutes, bool forceAfterTimeout, CancellationToken cancellationToken = default);
    }
}
