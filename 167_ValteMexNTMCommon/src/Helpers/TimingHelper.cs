/*
 * Logs how long a block of code runs. The factory starts a stopwatch and logs a debug entry with
 * the start time, and Dispose stops it and logs the elapsed milliseconds, so callers wrap the
 * timed code in a using block.
 */
using System;
using System.Diagnostics;
using ValteMex.Logging;

namespace ValteMex.NTM.Common.Helpers
{
    public sealed class TimingHelper : IDisposable
    {
        private readonly Stopwatch watch;
        private readonly string methodName;
        private readonly Log log;

        public static TimingHelper TrackExecutionTime(string methodName, Log logger)
        {
            return new TimingHelper(methodName, logger);
        }

        private TimingHelper(string methodName, Log log)
        {
            this.methodName = methodName;
            // Falls back to a new Log when none is passed, so the later Debug calls have a logger
            // to use.
            this.log = log ?? new Log();
            watch = Stopwatch.StartNew();
            this.log.Debug(String.Format("{0} called at {1}", methodName, DateTime.Now.ToShortTimeString()));
        }

        public void Dispose()
        {
                watch.Stop();
                log.Debug(String.Format("{0} call lasted for {1} milliseconds and completed at {2}", methodName, watch.ElapsedMilliseconds, DateTime.Now.ToShortTimeString()));
            }
        }
}
