/*
 * Zeroes the shared counter values once across the processes that use a category. A named
 * manual-reset event records that the reset is done, and a named mutex lets only one process do it
 * at a time.
 */
using System.Diagnostics;
using System.Threading;

namespace ValteMex.Common.Diagnostics
{
    public class PerformanceCountersMultiProcess : PerformanceCounters
    {
        private EventWaitHandle globalSyncEvent;
        public PerformanceCountersMultiProcess(string categoryName, CounterCreationDataCollection counters) : base(categoryName, counters)
        {
        }

        public PerformanceCountersMultiProcess(string categoryName, CounterCreationDataCollection definitions, string instanceName) 
            : base(categoryName, definitions, instanceName)
        {
        }

        protected override void ResetValues()
        {
            // only one process resets the values and signals the shared event

            globalSyncEvent = new EventWaitHandle(false, EventResetMode.ManualReset, CategoryName + "E");
            // If the event is already set, another process has reset the counters, so the mutex is
            // skipped.
            if (globalSyncEvent.WaitOne(0))
            {
                return;
            }

            var m = new Mutex(false, CategoryName + "M");
            m.WaitOne();
            try
            {
                // Checked again under the mutex, because another process may have finished the
                // reset while this one waited.
                if (globalSyncEvent.WaitOne(0))
                {
                    return;
                }

                base.ResetValues();

                // The event is set only after the reset, and it stays set for processes that start
                // later.
                globalSyncEvent.Set();
            }
            finally
            {
                m.ReleaseMutex();
                m.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (globalSyncEvent != null)
            {
                globalSyncEvent.Close();
                globalSyncEvent = null;
            }
        }
    }
}
