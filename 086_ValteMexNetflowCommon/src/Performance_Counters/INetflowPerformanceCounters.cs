using System;

namespace ValteMex.Netflow.Common.Performance_Counters
{
    /// <summary>
    /// Named performance counters; counterName selects which counter a call affects.
    /// </summary>
    public interface INetflowPerformanceCounters
    {
        /// <summary>
        /// Resets all performance counters managed by <see cref="ValteMex.Netflow.Service.PerformanceCounters.NetflowCounter" />
        /// </summary>
        void ResetAllCounters();

        /// <summary>
        /// Sets performance counter with the following name to the specified value.
        /// </summary>
        void SetCounterValue(string counterName, Int64 count);

        /// <summary>
        /// Increments performance counter with the following name by the specified value.
        /// </summary>
        void IncrementCounter(string counterName, Int64 count);

        /// <summary>
        /// Decrements performance counter with the following name by the specified value.
        /// </summary>
        void DecrementCounter(string counterName, Int64 count);
    }
}
