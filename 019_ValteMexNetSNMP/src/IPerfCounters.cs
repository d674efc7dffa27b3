using System;

namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// IPerfCounters records counters and timings for SNMP queries.
    /// </summary>
    public interface IPerfCounters
    {
        /// <summary>
        /// Each call adds one to its own counter.
        /// </summary>
        void IncrementQueryCount();

        void IncrementErrorCount();

        void IncrementRetriedCount();

        void IncrementMissingOidCount();

        void IncrementSnmpTimeoutCount();

        /// <summary>
        /// The timing covers the span until the returned object is disposed, so wrap the query in a
        /// using block.
        /// </summary>
        IDisposable MessureAvgQueryExecutionTime();
    }
}
