using System;

namespace ValteMex.Netflow.Common.IPGroupSynchronization
{
    /// <summary>
    /// Stores notifications that data was modified. If N notification comes, the store will delay synchronization.
    /// </summary>
    public interface ISynchronizationRequestsStore
    {
        /// <summary>
        /// Number of request that are cached.
        /// </summary>
        int NumberOfRequestsInBatch { get; }

        /// <summary>
        /// Stores request in a batch.
        /// </summary>
        void RememberRequest();

        /// <summary>
        /// Clears batch
        /// </summary>
        void Clear();

        /// <summary>
        /// Delay interval that should be done while restarting timer for synchronization.
        /// </summary>
        /// <returns></returns>
        TimeSpan GetWaitingTime();
    }
}
