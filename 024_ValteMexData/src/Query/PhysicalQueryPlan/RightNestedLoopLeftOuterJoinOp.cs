/*
 * Runs a left outer join by nested loops. The second child is cloned into a buffer once. Each
 * first-child row is then paired with every buffered row that satisfies the condition. When none
 * does, the row is paired once with an all-DBNull row. Elapsed time and row count are logged when
 * enumeration ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    class RightNestedLoopLeftOuterJoinOp : NestedLoopLeftOuterJoinOp
    {
        internal RightNestedLoopLeftOuterJoinOp(IList<OpBase> inputs, Expression condition, IQueryStatisticsService statsService)
            : base(inputs, condition, statsService) { }

        internal override IEnumerator<IToople> GetEnumeratorInternal()
        {
            Stopwatch watch = Stopwatch.StartNew();
            int rows = 0;
            var tuple = new ToopleJoin(ToopleMetadata);

            // null tuple on the right side to test with.  Remember, Left outer join selects all *LEFT* results, not right.
            IToople nullTuple = ToopleFactory.MakeToople(Children[1].ToopleMetadata, DBNull.Value);

            // Cache the entire right side to optimize querying speed
            EnumerableBuffer<IToople> rightSide = new EnumerableBuffer<IToople>();
            // Rows are cloned because the buffer is replayed for every left row and the input may
            // reuse one tuple instance.
            foreach (IToople tupleR in Children[1])
                rightSide.Add((IToople)tupleR.Clone());

			try
			{
                foreach (IToople tupleL in Children[0])
				{
                    bool anyMatch = false;
                    tuple.Tooples[0] = tupleL;
                    foreach (var tupleR in rightSide)
                    {
						tuple.Tooples[1] = tupleR;
					    // The condition must yield a boxed bool; any other value, DBNull included,
					    // makes this cast throw.
					    if ((bool)Condition.Evaluate(tuple))
						{
                            anyMatch = true;
						    // One ToopleJoin instance is yielded for every row, so consumers that
						    // keep rows must copy them.
						    rows++; yield return tuple;
						}
					}
                    if (!anyMatch)
                    {
                        rows++;
                        tuple.Tooples[1] = nullTuple;
                        yield return tuple;
                    }
				}
			}
			finally
			{
				watch.Stop();
                this.StatisticsService.LogToStatistics(String.Empty, watch.Elapsed, rows, QueryStatisticsType.RightNestedLoopLeftOuterJoinOp);
            }
        }
    }
}
