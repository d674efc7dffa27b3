/*
 * Times a block used in a using statement: the stopwatch starts in the constructor, and Dispose
 * stops it and passes the elapsed Stopwatch ticks, not TimeSpan ticks, and a count to the
 * recorder.
 */
using System;
using System.Diagnostics;

namespace ValteMex.Orion.LogMgmt.Common.Diagnostics
{
    public sealed class PerformanceTracker : IDisposable
    {
        private readonly Action<long, long> recorder;
        private readonly Stopwatch stopWatch;
        /// <summary>
        /// Stays 1 for the single-argument constructor, whose wrapper drops the count.
        /// </summary>
        private readonly int count = 1;

        public PerformanceTracker(Action<long> recorder)
        {
            this.recorder = (a, b) => recorder(a);
            this.stopWatch = Stopwatch.StartNew();
        }

        public PerformanceTracker(Action<long, long> recorder, int count)
        {
            this.recorder = recorder;
            this.count = count;
            this.stopWatch = Stopwatch.StartNew();
        }

        public void Dispose()
        {
            this.stopWatch.Stop();
            // Calling Dispose again reports the same elapsed ticks a second time.
            this.recorder?.Invoke(this.stopWatch.ElapsedTicks, count);
        }
    }
}
