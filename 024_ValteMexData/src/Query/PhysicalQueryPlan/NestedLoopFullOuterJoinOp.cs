/*
 * Nested loop full outer join shared by subclasses that choose which child is buffered. The
 * constructor builds the combined layout with left fields first. The enumerator buffers the
 * smaller side, streams the larger side and tests the condition on every pair, emitting unmatched
 * rows from either side against a row of DBNull values. Child indexes double as slot indexes in
 * the joined tuple, so output columns stay left then right whichever side is buffered. The one
 * joined tuple object is refilled for each row, so consumers must copy it before advancing.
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
    internal abstract class NestedLoopFullOuterJoinOp : OpBase
    {
        /// <summary>
        /// A buffered smaller-side row, plus a flag set once any larger-side row pairs with it.
        /// </summary>
        private class ToopleBufferItem
        {
            public IToople Toople;
            public bool IsPaired;
        }

        private readonly ToopleMetadata _toopleMetadata;
        private readonly Expression _condition;

        /// <summary>
        /// Child indexes of the left and right inputs, which are also their slots in the joined
        /// tuple.
        /// </summary>
        protected static int LeftSideIndex = 0;
        protected static int RightSideIndex = 1;

        internal NestedLoopFullOuterJoinOp(IList<OpBase> inputs, Expression condition, IQueryStatisticsService statisticsService) :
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

            if (statisticsService == null)
            {
                throw new ArgumentNullException(nameof(statisticsService));
            }

            foreach (var input in inputs)
            {
                Children.Add(input);
            }

            _condition = condition;

            // Both children are indexed directly, so inputs must hold at least two operators. With
            // 2 left fields and 3 right fields, the right ones get ordinals 2, 3 and 4.
            var fieldMetadata = new FieldMetadata[Children[0].ToopleMetadata.Fields.Count + Children[1].ToopleMetadata.Fields.Count];
            Children[0].ToopleMetadata.Fields.CopyTo(fieldMetadata, 0);
            var ordinalIndex = Children[0].ToopleMetadata.Fields.Count;
            for (var i = 0; i < Children[1].ToopleMetadata.Fields.Count; i++)
            {
                fieldMetadata[ordinalIndex + i] = new FieldMetadata(ordinalIndex + i, Children[1].ToopleMetadata.Fields[i].Name, Children[1].ToopleMetadata.Fields[i].FieldType);
            }

            _toopleMetadata = new ToopleMetadata(fieldMetadata);
        }

        internal override ToopleMetadata ToopleMetadata
        {
            get
            {
                return _toopleMetadata;
            }
        }

        protected IEnumerator<IToople> GetEnumeratorInternal(int smallerSideIndex, int largerSideIndex, QueryStatisticsType queryStatisticsType)
        {
            var watch = Stopwatch.StartNew();
            var rows = 0;

            var smallerNullTuple = ToopleFactory.MakeToople(Children[smallerSideIndex].ToopleMetadata, DBNull.Value);
            var largerNullTuple = ToopleFactory.MakeToople(Children[largerSideIndex].ToopleMetadata, DBNull.Value);
            var tuple = new ToopleJoin(_toopleMetadata);

            // The smaller side is read fully and cloned before any larger-side row is taken. There
            // is no early exit when it is empty; in that case every larger row comes out paired
            // with the null smaller row.
            var smallerSide = new EnumerableBuffer<ToopleBufferItem>();
            foreach (var smallerItem in Children[smallerSideIndex])
            {
                smallerSide.Add(new ToopleBufferItem { Toople = (IToople)smallerItem.Clone()});
            }

            try
            {
                foreach (var largerItem in Children[largerSideIndex])
                {
                    tuple.Tooples[largerSideIndex] = largerItem;
                    // Records whether this particular larger row paired at all, separately from
                    // the per-item flags that the final pass uses.
                    bool anyMach = false;

                    foreach (var smallerItem in smallerSide)
                    {
                        tuple.Tooples[smallerSideIndex] = smallerItem.Toople;

                        // Evaluate's result is unboxed to bool, so the condition must produce a
                        // boolean for every pair.
                        if (!(bool)_condition.Evaluate(tuple))
                        {
                            continue;
                        }

                        smallerItem.IsPaired = true;
                        anyMach = true;
                        ++rows;
                        yield return tuple;
                    }

                    // Example: smaller rows S1, S2 and larger rows L1, L2, with only (S1, L1)
                    // true, yield (S1, L1), then L2 with the null smaller row, then S2 with the
                    // null larger row from the final pass.
                    if (!anyMach)
                    {
                        tuple.Tooples[smallerSideIndex] = smallerNullTuple;
                        ++rows;
                        yield return tuple;
                    }
                }

                // The larger slot is fixed to the null row here, because only smaller-side rows
                // remain to emit.
                tuple.Tooples[largerSideIndex] = largerNullTuple;
                foreach (var unpairedItem in smallerSide.Where(item => item.IsPaired == false))
                {
                    tuple.Tooples[smallerSideIndex] = unpairedItem.Toople;
                    ++rows;
                    yield return tuple;
                }
            }
            finally
            {
                //we don't have a complete result if we fail
                watch.Stop();
                StatisticsService.LogToStatistics(string.Empty, watch.Elapsed, rows, queryStatisticsType);
            }
        }
    }
}
