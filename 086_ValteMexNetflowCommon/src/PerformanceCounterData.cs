/*
 * Groups, for one dictionary entry, the writable average counter, the time-window averager that
 * feeds it and the source counter's type.
 */
using ValteMex.Netflow.Utils.Averagers;
using System.Diagnostics;

namespace ValteMex.Netflow.Common
{
    internal class PerformanceCounterData
    {
        public PerformanceCounter AverageCounter { get; set; }

        public AverageOverTime<long, LongAverager> AverageCalculator { get; set; }

        public PerformanceCounterType CounterType { get; set; }
    }
}
