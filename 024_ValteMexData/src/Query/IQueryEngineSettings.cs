/* THIS CODE WAS AUTO-GENERATED.  DO NOT EDIT.
 * Any modifications made to this file will be lost when the
 * code is regenerated. */

namespace ValteMex.Data.Query
{
    /// <summary>
    /// Settings for query engine
    /// </summary>
    internal interface IQueryEngineSettings
    {
        /// <summary>
        /// The maximum tuple count prefetched from a provider query result. NOTE: See also QueryExecutionContext.Items.MaximumPrefetchTupleCount.
        /// </summary>
        int MaximumPrefetchTupleCount { get; }

        /// <summary>
        /// Max. parallel query executions
        /// </summary>
        int UnionDegreeOfParallelism { get; }
    }
}
