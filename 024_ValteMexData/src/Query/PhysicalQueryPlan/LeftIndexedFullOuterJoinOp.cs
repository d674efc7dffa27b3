/*
 * Full outer join that hands its work to the indexed full outer join base, passing the left side
 * index first, the right side index second, and its own statistics type for logging.
 */
using System.Collections.Generic;

using ValteMex.Data.Query.Expressions;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class LeftIndexedFullOuterJoinOp : IndexedFullOuterJoinOp
    {
        internal LeftIndexedFullOuterJoinOp(IList<OpBase> inputs, Expression condition, IList<TypeInformation> keyPairTypes, IList<System.Func<IToople, object>[]> keyValueGetterPairs, IQueryStatisticsService statisticsService) :
            base(inputs, keyPairTypes, keyValueGetterPairs, statisticsService)
        {
        }

        internal override IEnumerator<IToople> GetEnumeratorInternal()
        {
            return GetEnumeratorInternal(LeftSideIndex, RightSideIndex, QueryStatisticsType.LeftIndexedFullOuterJoinOp);
        }
    }
}
