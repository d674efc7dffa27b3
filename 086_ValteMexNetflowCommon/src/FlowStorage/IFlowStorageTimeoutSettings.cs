using System;

namespace ValteMex.Netflow.Common.FlowStorage
{
    /// <summary>
    /// Timeout configuration reader
    /// </summary>
    public interface IFlowStorageTimeoutSettings
    {
        /// <summary>
        /// Bulk Query Insert timeout
        /// </summary>
        TimeSpan FlowsBulkInsertCommandTimeout { get; }

        /// <summary>
        /// Timeout for swql query commands
        /// </summary>
        TimeSpan FlowStorageSwqlCommandTimeout { get; }

        /// <summary>
        /// If use two commands of have to accept smaller
        /// </summary>
        bool FlowStorageSwqlCommandTimeoutForce { get; }
    }
}
