/*
 * Exposes one process-wide performance counter session, created lazily on first access to
 * Instance. The private constructor gathers counter names by reflection from the string constants
 * of the definitions type and its nested counter groups and loads each into the session; a load
 * failure is logged and the instance is still created. Set, increment and decrement forward to the
 * session by counter name, and ResetAllCounters writes zero to every gathered name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ValteMex.Logging;
using ValteMex.Orion.Common.Monitoring;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Common.Performance_Counters
{
    public class NetflowPerformanceCounters : INetflowPerformanceCounters
    {
        /// <summary>
        /// Lazy with the default thread-safety mode runs the constructor at most once, even when
        /// several threads read Instance at the same time.
        /// </summary>
        public static readonly Lazy<NetflowPerformanceCounters> _instance = new Lazy<NetflowPerformanceCounters>(() => new NetflowPerformanceCounters());
        private static readonly Log Log = new Log();

        private readonly SWPerfMonSession _perfmonSession = new SWPerfMonSession(PerfCounterDefinitions.NetflowCountersCategory, "NTA");

        private NetflowPerformanceCounters()
        {
            try
            {
                // An exception ends the loop, so counters after the failing name stay unloaded
                // while the instance is still used.
                foreach (var counterName in GetAllCounterNames())
                {
                    _perfmonSession.LoadCounterToSession(counterName);
                }
            }
            catch (Exception e)
            {
                Log.Error("Could not load performance counters to session", e);
            }
        }

        private IEnumerable<string> GetAllCounterNames()
        {
            // Union drops duplicates, so a name declared in two groups is loaded once; ToList
            // materializes the sequence so the reflection runs once per call.
            return ExtractCounterNamesFromType(typeof(PerfCounterDefinitions))
                .Union(ExtractCounterNamesFromType(typeof(PerfCounterDefinitions.NetFlowCounters)))
                .Union(ExtractCounterNamesFromType(typeof(PerfCounterDefinitions.SFlowCounters)))
                .Union(ExtractCounterNamesFromType(typeof(PerfCounterDefinitions.IPFIXCounters)))
                .Union(ExtractCounterNamesFromType(typeof(PerfCounterDefinitions.LocalProbeCounters))).ToList();
        }

        /// <summary>
        /// IsLiteral together with not IsInitOnly selects const fields only, so static readonly
        /// strings are left out; GetValue(null) works because const fields are static.
        /// </summary>
        private IEnumerable<string> ExtractCounterNamesFromType(IReflect t) =>
            t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                        .Where(p => p.IsLiteral && !p.IsInitOnly && p.FieldType == typeof(string))
                        .Select(p => p.GetValue(null) as string);

        public void ResetAllCounters()
        {
            // The names are gathered again by reflection on each reset.
            foreach (var counterName in GetAllCounterNames())
            {
                SetCounterValue(counterName, 0);
            }
        }

        public void SetCounterValue(string counterName, long count) => _perfmonSession.SetValue(counterName, count);

        public void IncrementCounter(string counterName, long count) => _perfmonSession.IncrementCounter(counterName, count);

        public void DecrementCounter(string counterName, long count) => _perfmonSession.DecrementCounter(counterName, count);

        public static NetflowPerformanceCounters Instance => _instance.Value;
    }
}
