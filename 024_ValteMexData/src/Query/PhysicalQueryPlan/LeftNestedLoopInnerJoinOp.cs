/*
 * Nested loop inner join that passes outer index 1 and inner index 0, so the base buffers the left
 * child and streams the right child against it.
 */
using System.Collections.Generic;

using ValteMex.Data.Query.Expressions;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class LeftNestedLoopInnerJoinOp : NestedLoopInnerJoinOp
    {
        internal LeftNestedLoopInnerJoinOp(IList<OpBase> inputs, Expression condition, IQueryStatisticsService statsService) :
            base(inputs, condition, statsService)
        {
        }

        internal override IEnumerator<IToople> GetEnumeratorInternal()
        {
            return GetEnumeratorInternal(1, 0);
        }
    }
}
