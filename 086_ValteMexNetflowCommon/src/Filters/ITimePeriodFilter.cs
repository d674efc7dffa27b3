/*
 * Extends the netflow filter contract with a start time and an end time.
 */
using System;

namespace ValteMex.Netflow.Common.Filters
{
    public interface ITimePeriodFilter : INetflowFilter
    {
        DateTime StartTime { get; }
        DateTime EndTime { get; }
    }
}
