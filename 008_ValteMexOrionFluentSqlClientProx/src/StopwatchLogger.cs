/*
 * Times the span of a using block. The stopwatch starts only when isEnabled is true, and Dispose
 * passes the elapsed time to the callback; when disabled, Dispose does nothing and the callback is
 * never called.
 */
using System;
using System.Diagnostics;

namespace ValteMex.Orion.FluentSqlClientProxy
{
    class StopwatchLogger : IDisposable
    {
        private readonly Action<TimeSpan> onDispose;
        private readonly Stopwatch stopwatch;

        public StopwatchLogger(Action<TimeSpan> onDispose, bool isEnabled)
        {
            this.onDispose = onDispose;
            if (isEnabled)
            {
                stopwatch = Stopwatch.StartNew();
            }
        }

        public void Dispose()
        {
            if (stopwatch != null)
            {
                onDispose(stopwatch.Elapsed);
                stopwatch.Stop();
            }
        }
    }
}
