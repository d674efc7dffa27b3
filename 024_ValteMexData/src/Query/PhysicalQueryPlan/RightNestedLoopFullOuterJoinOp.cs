/*
 * Specializes the nested-loop full outer join without adding state, forwarding inputs, condition
 * and statistics service to the base constructor.
 */
using System.Collections.Generic;
using ValteMex.Data.Query.Expressions;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    class RightNestedLoopFullOuterJoinOp : NestedLoopFullOuterJoinOp
    {
        internal RightNestedLoopFullOuterJoinOp(IList<OpBase> inputs, Expression condition, IQueryStatisticsService statisticsService)
            : base(inputs, condition, statisticsService) { }

        internal override IEnumerator<IToople> GetEnumeratorInternal()
        {
            // Side order is RightSideIndex then LeftSideIndex, logged under this operator's own
            // statistics type.
            return GetEnumeratorInternal(RightSideIndex, LeftSideIndex, QueryStatisticsType.RightNestedLoopFullOuterJoinOp);
        }
    }
}
