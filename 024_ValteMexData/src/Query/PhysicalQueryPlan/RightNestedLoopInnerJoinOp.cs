/*
 * Specializes the nested-loop inner join without adding state, forwarding inputs, condition and
 * statistics service to the base.
 */
using System.Collections.Generic;
using ValteMex.Data.Query.Expressions;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    class RightNestedLoopInnerJoinOp : NestedLoopInnerJoinOp
    {
        internal RightNestedLoopInnerJoinOp(IList<OpBase> inputs, Expression condition, IQueryStatisticsService statsService)
            : base(inputs, condition, statsService) { }

        internal override IEnumerator<IToople> GetEnumeratorInternal()
        {
            // Passes child positions 0 and 1, in that order, to the inherited enumerator.
            return GetEnumeratorInternal(0, 1);
        }
    }
}
