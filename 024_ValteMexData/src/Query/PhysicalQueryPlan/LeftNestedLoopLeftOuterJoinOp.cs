/*
 * Nested loop left outer join. All left rows are buffered with a paired flag, then each right row
 * is tested by the condition against every buffered left row, and each pair that holds is yielded.
 * After the right child is exhausted, left rows that never paired are yielded once with a DBNull
 * right side. Output therefore comes grouped by right row, with unmatched left rows at the end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class LeftNestedLoopLeftOuterJoinOp : NestedLoopLeftOuterJoinOp
    {
        /// <summary>
        /// One buffered left row and whether any right row has satisfied the condition with it; the
        /// flag is only ever set, never cleared.
        /// </summary>
        private class ToopleBufferItem
        {
            public IToople toople;
            public bool isPaired;
        }

        internal LeftNestedLoopLeftOuterJoinOp(IList<OpBase> inputs, Expression condition, IQueryStatisticsService statisticsService) : base(inputs, condition, statisticsService) {}

        internal override IEnumerator<IToople> GetEnumeratorInternal()
        {
            var watch = Stopwatch.StartNew();
            var rows = 0;

            var tuple = new ToopleJoin(ToopleMetadata);
            var nullTuple = ToopleFactory.MakeToople(Children[1].ToopleMetadata, DBNull.Value);

            var leftSide = new EnumerableBuffer<ToopleBufferItem>();
            foreach (var row in Children[0])
            {
                // Each row is stored as a clone, so the buffered objects are distinct from the
                // ones the child hands out.
                leftSide.Add(new ToopleBufferItem { toople = (IToople)row.Clone()});
            }

            // An empty left side yields nothing and returns before the try block, so no statistics
            // are logged.
            if (leftSide.Count == 0L)
            {
                yield break;
            }

            var prefetchFilters = PrefetchFilterBuilder.Build(Condition, tuple, Children[0].ToopleMetadata.Fields.Count, false, leftSide.Count, leftSide.Select(item => item.toople));

            PrefetchFilterManager.Current.AddFilters(prefetchFilters);
            try
            {
                foreach (var innerTuple in Children[1])
                {
                    tuple.Tooples[1] = innerTuple;

                    foreach (var outerTuple in leftSide)
                    {
                        tuple.Tooples[0] = outerTuple.toople;

                        // Evaluate's result is unboxed to bool, so the condition has to produce a
                        // boolean for every pair. Example: left rows L1, L2 and right rows R1, R2,
                        // where only (L1, R2) holds, yield (L1, R2) and then (L2, null).
                        if (!(bool)Condition.Evaluate(tuple))
                        {
                            continue;
                        }

                        outerTuple.isPaired = true;
                        ++rows;
                        yield return tuple;
                    }
                }

                // The null right row is set once here, because only the left slot changes for the
                // remaining rows.
                tuple.Tooples[1] = nullTuple;
                foreach (var unpairedItem in leftSide.Where(item => item.isPaired == false))
                {
                    tuple.Tooples[0] = unpairedItem.toople;
                    ++rows;
                    yield return tuple;
                }
            }
            finally
            {
                //we don't have a complete result if we fail
                watch.Stop();
                StatisticsService.LogToStatistics(string.Empty, watch.Elapsed, rows, QueryStatisticsType.LeftNestedLoopLeftOuterJoinOp);
            }
        }
    }
}
