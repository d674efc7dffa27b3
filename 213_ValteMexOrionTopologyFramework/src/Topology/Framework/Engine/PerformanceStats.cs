using System.Collections.Concurrent;

namespace ValteMex.Orion.Topology.Framework.Engine
{
    /// <summary>
    /// Timing and call counters of one topology calculation; a calculation clears them before it starts.
    /// </summary>
    public static class PerformanceStats
    {
        private static readonly ConcurrentDictionary<string, long> counters = new ConcurrentDictionary<string, long>();

        public static void ClearCounters()
        {
            counters.Clear();
        }
    }
}
