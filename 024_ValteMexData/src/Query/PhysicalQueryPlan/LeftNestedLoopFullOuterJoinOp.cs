/*
 * Full outer join that buffers the left child and streams the right one. It passes index 0 as the
 * smaller side and 1 as the larger to the nested loop base, logging under its own statistics type.
 */
using System.Collections.Generic;

using ValteMex.Data.Query.Expressions;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class LeftNestedLoopFullOuterJoinOp : NestedLoopFullOuterJoinOp
    {
        internal LeftNestedLoopFullOuterJoinOp(IList<OpBase> inputs, Expression condition, IQueryStatisticsService statisticsService) :
            base(inputs, condition, statisticsService)
        {
        }

        internal override IEnumerator<IToople> GetEnumeratorInternal()
        {
            return GetEnumeratorInternal(LeftSideIndex, RightSideIndex, QueryStatisticsType.LeftNestedLoopFullOuterJoinOp);
        }
    }
}
