/*
 * Lets counters be registered by name first and creates the Windows performance counter categories
 * for them later. AddCounter queues OrionLogPerformanceCounter objects. Initialize builds creation
 * data from that queue and creates a per-process category (unless singleInstance is set) plus a
 * multi-process category, hands both to each queued counter, and then drops the queue. Every
 * AddCounter call must therefore come before Initialize: once it has run, pendingCounters is null,
 * so both AddCounter and a second Initialize throw NullReferenceException. Dispose releases
 * whichever category objects were created.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Castle.Core;
using ValteMex.Common.Diagnostics;
using ValteMex.Logging;
using CounterCreationData = System.Diagnostics.CounterCreationData;

namespace ValteMex.Orion.LogMgmt.Common.Diagnostics
{
    public class BasePerformanceCounters : IInitializable, IDisposable
    {
        private static readonly Log Log = new Log();

        private readonly string categoryName;

        /// <summary>
        /// When true, only the multi-process category is created, under the plain category name,
        /// and single stays null.
        /// </summary>
        private readonly bool singleInstance;
        private PerformanceCountersMultiProcess aggregate;
        private PerformanceCounters single;

        public BasePerformanceCounters(String categoryName) : this(categoryName, false)
        {

        }

        /// <summary>
        /// Holds counters until Initialize wires them up; set to null at the end of Initialize.
        /// </summary>
        private List<OrionLogPerformanceCounter> pendingCounters = new List<OrionLogPerformanceCounter>();

        public BasePerformanceCounters(String categoryName, bool singleInstance)
        {
            if (string.IsNullOrWhiteSpace(categoryName))
            {
                throw new ArgumentNullException("categoryName");
            }
            this.categoryName = categoryName;
            this.singleInstance = singleInstance;

        }


        public virtual void Initialize()
        {
            //check if Performance counters are enabeled/istalled
            var isDisabled = PerformanceCounters.IsDisabled("OrionLog", false);

            // Starts as the plain name and gains an " Aggregate" suffix when a per-process
            // category also exists, so a category named Parser yields Parser and Parser Aggregate.
            var singleCategory = this.categoryName;

            CounterCreationDataCollection counters;

            if (!singleInstance)
            {
                // Each category gets its own collection, built from the same pending counters.
                counters = CreateCounterCollection();
                var instance = Process.GetCurrentProcess().ProcessName;

                if (Log.IsDebugEnabled)
                {
                    Log.Debug(string.Format("Initializing category: {0} for instance {1}, disabled = {2}", this.categoryName, instance, isDisabled));
                    Log.Debug("Initializing single instance counters: " + FormatCreationData(counters));
                }

                // The instance name is the current process name, and the shared disabled flag is
                // applied before initializing.
                single = new PerformanceCounters(singleCategory, counters, instance ?? "")
                {
                    Disabled = isDisabled
                };
                single.Initialize(TimeSpan.FromSeconds(1));
                singleCategory += " Aggregate";
            }

            counters = CreateCounterCollection();
            if (Log.IsDebugEnabled)
            {
                Log.Debug(string.Format("Initializing category: {0}, disabled = {1}", singleCategory, isDisabled));
                Log.Debug("Initializing aggregate counters: " + FormatCreationData(counters));
            }

            this.aggregate = new PerformanceCountersMultiProcess(singleCategory, counters)
            {
                Disabled = isDisabled
            };
            aggregate.Initialize(TimeSpan.FromSeconds(1));

            // Each counter receives both category objects; single is passed as null in
            // single-instance mode.
            foreach (var pending in pendingCounters)
            {
                pending.Initialize(single, aggregate);
            }

            // Releasing the queue ends registration for this instance.
            pendingCounters = null;
        }

        private static string FormatCreationData(CounterCreationDataCollection collection)
        {
            // Produces a semicolon-separated list of counter names for debug logging.
            var names = collection.Cast<CounterCreationData>().Select(d => d.CounterName).ToArray();
            return string.Join(";", names);
        }



        /// <summary>
        /// Defaults to tracking average duration but not queue length.
        /// </summary>
        public OrionLogPerformanceCounter AddCounter(string name)
        {
            return AddCounter(name, true);
        }

        public OrionLogPerformanceCounter AddCounter(string name, bool includeAverageDuration)
        {
            return AddCounter(name, includeAverageDuration, false);
        }

        public OrionLogPerformanceCounter AddCounter(string name, bool includeAverageDuration, bool includeQueueLength)
        {
            // The counter is only queued here and becomes live after Initialize.
            var counter = new OrionLogPerformanceCounter(name, includeAverageDuration, includeQueueLength);
            pendingCounters.Add(counter);
            return counter;
        }

        private CounterCreationDataCollection CreateCounterCollection()
        {
            CounterCreationDataCollection counters = new CounterCreationDataCollection();
            foreach (var pending in pendingCounters)
            {
                counters.AddRange(pending.CounterCreationData());
            }
            return counters;
        }

        /// <summary>
        /// Both fields stay null if Initialize never ran, hence the null-conditional calls.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                single?.Dispose();
                aggregate?.Dispose();
            }

        }


        public void Dispose()
        {
            Dispose(true);
        }

    }
}
