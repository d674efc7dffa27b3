/*
 * Exposes two integer settings of the Swis.QueryEngine group through one shared instance; the
 * private constructor keeps that instance the only one, and the setters are reachable only inside
 * the assembly.
 */
using ValteMex.Settings;

namespace ValteMex.Data.Query
{
    [SettingGroup("Swis.QueryEngine")]
    internal class QueryEngineSettings : SettingsBase, IQueryEngineSettings
    {
        public static readonly QueryEngineSettings Instance = new QueryEngineSettings();

        private QueryEngineSettings() { }

        [Setting(Name = "MaximumPrefetchTupleCount", Default = 75, Description = "Maximum prefetch tuples allowed as an additional filter in managed join operations.")]
        public int MaximumPrefetchTupleCount { get; internal set; }

        [Setting(Name = "UnionDegreeOfParallelism", Default = 3, Description = "Maximum number of Unions to process in parallel.")]
        public int UnionDegreeOfParallelism { get; internal set; }
    }
}
