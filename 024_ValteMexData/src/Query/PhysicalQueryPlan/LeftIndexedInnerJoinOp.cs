/*
 * Indexed inner join that adds no logic of its own: it forwards its arguments to the base and
 * enumerates through the base's two-index method with child indexes 1 and 0 in that order.
 */
using System.Collections.Generic;

using ValteMex.Data.Query.Expressions;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class LeftIndexedInnerJoinOp : IndexedInnerJoinOp
    {
        internal LeftIndexedInnerJoinOp(IList<OpBase> inputs, Expression condition, IList<TypeInformation> keyPairTypes, IList<System.Func<IToople, object>[]> keyValueGetterPairs, IQueryStatisticsService statsService) :
            base(inputs, condition, keyPairTypes, keyValueGetterPairs, statsService)
        {
        }

        internal override IEnumerator<IToople> GetEnumeratorInternal()
        {
            return GetEnumeratorInternal(1, 0);
        }
    }
}
