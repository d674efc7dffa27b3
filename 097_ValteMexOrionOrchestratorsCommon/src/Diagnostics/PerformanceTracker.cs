/*
 * Times a block from construction to disposal with a Stopwatch and, on Dispose, hands the elapsed
 * Stopwatch ticks to the optional recorder, such as RecordSentRequest, when used in a using block.
 */
using System;
using System.Diagnostics;

namespace ValteMex.Orion.Orchestrators.Common.Diagnostics
{
    public sealed class PerformanceTracker : IDisposable
    {
        private readonly Stopwatch stopWatch;
        private readonly Action<long> recorder;

        public PerformanceTracker(Action<long> recorder)
        {
            this.recorder = recorder;
            stopWatch = Stopwatch.StartNew();
        }

        public PerformanceTracker() : this(null) { }

        public TimeSpan Elapsed => stopWatch.Elapsed;

        public void Dispose()
        {
            stopWatch.Stop();
            recorder?.Invoke(stopWatch.ElapsedTicks);
        }
    }
}
