/*
 * Nested loop inner join base. One child, the inner source, is buffered as copies. Each row of the
 * other child is then tested against every buffered row, and each pair that satisfies the
 * condition is yielded. The subclass picks which child is outer through the two indexes it passes.
 * Output columns keep left then right order because child indexes are used as slots in the joined
 * tuple, and that one tuple object is reused for every yielded row.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal abstract class NestedLoopInnerJoinOp : OpBase
    {
        private readonly Expression condition;
        private readonly ToopleMetadata toopleMetadata;

        protected NestedLoopInnerJoinOp(IList<OpBase> inputs, Expression condition, IQueryStatisticsService statisticsService) :
            base(statisticsService)
        {
            if (inputs == null)
            {
                throw new ArgumentNullException(nameof(inputs));
            }

            if (condition == null)
            {
                throw new ArgumentNullException(nameof(condition));
            }

            foreach (var input in inputs)
            {
                Children.Add(input);
            }

            this.condition = condition;

            // Children[0] and Children[1] are indexed directly, so at least two inputs are needed;
            // right field ordinals continue after the left ones.
            var fieldMetadata = new FieldMetadata[Children[0].ToopleMetadata.Fields.Count + Children[1].ToopleMetadata.Fields.Count];
            Children[0].ToopleMetadata.Fields.CopyTo(fieldMetadata, 0);
            var ordinalIndex = Children[0].ToopleMetadata.Fields.Count;
            for (int i = 0; i < Children[1].ToopleMetadata.Fields.Count; i++)
            {
                fieldMetadata[ordinalIndex + i] = new FieldMetadata(ordinalIndex + i, Children[1].ToopleMetadata.Fields[i].Name, Children[1].ToopleMetadata.Fields[i].FieldType);
            }

            this.toopleMetadata = new ToopleMetadata(fieldMetadata);
        }

        internal override ToopleMetadata ToopleMetadata
        {
            get
            {
                return toopleMetadata;
            }
        }

        /// <summary>
        /// outerSource and innerSource are child indexes, and each also selects the slot of the
        /// joined tuple that its rows fill.
        /// </summary>
        protected IEnumerator<IToople> GetEnumeratorInternal(int outerSource, int innerSource)
        {
            var watch = Stopwatch.StartNew();

            var tuple = new ToopleJoin(toopleMetadata);
            var innerTuples = new EnumerableBuffer<IToople>();
            // Buffering happens before the try block, so a failure while reading the inner child
            // logs no statistics.
            foreach (var row in Children[innerSource])
            {
                innerTuples.Add(row.Copy());
            }

            var rows = 0;

            try
            {
                // With no inner rows the outer child is never enumerated and nothing is yielded;
                // the finally block then logs zero rows.
                if (innerTuples.Count > 0)
                {
                    // The flag is true when the buffered side is the right child, and the left
                    // field count is passed in either case. Example: outerSource 0 and innerSource
                    // 1 buffer the right child, pass true and log as LeftNestedLoopInnerJoinOp.
                    var prefetchFilters = PrefetchFilterBuilder.Build(condition, tuple, Children[0].ToopleMetadata.Fields.Count, (innerSource > 0), innerTuples.Count,
                        innerTuples);
                    PrefetchFilterManager.Current.AddFilters(prefetchFilters);

                    foreach (var outerTuple in Children[outerSource])
                    {
                        tuple.Tooples[outerSource] = outerTuple;

                        foreach (var innerTuple in innerTuples)
                        {
                            tuple.Tooples[innerSource] = innerTuple;

                            // Evaluate's result is unboxed to bool, so the condition must produce
                            // a boolean for every pair.
                            if (!(bool)condition.Evaluate(tuple))
                            {
                                continue;
                            }

                            ++rows;
                            yield return tuple;
                        }
                    }
                }
            }
            finally
            {
                //we don't have a complete result if we fail
                watch.Stop();
                var type = outerSource == 0 ? QueryStatisticsType.LeftNestedLoopInnerJoinOp : QueryStatisticsType.RightNestedLoopInnerJoinOp;
                StatisticsService.LogToStatistics(string.Empty, watch.Elapsed, rows, type);
            }
        }
    }
}
