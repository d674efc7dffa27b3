/*
 * Specializes the indexed inner join without adding state; the constructor forwards the inputs,
 * condition, key types, key getters and statistics service unchanged to IndexedInnerJoinOp.
 */
using System.Collections.Generic;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class RightIndexedInnerJoinOp : IndexedInnerJoinOp
    {
        internal RightIndexedInnerJoinOp(
            IList<OpBase> inputs,
            Expression condition,
            IList<TypeInformation> keyPairTypes,
            IList<System.Func<IToople, object>[]> keyValueGetterPairs,
			IQueryStatisticsService statsService)
			: base(inputs, condition, keyPairTypes, keyValueGetterPairs, statsService)
		{
        }

        internal override IEnumerator<IToople> GetEnumeratorInternal()
        {
            // Child positions 0 and 1 are passed in that order to the inherited enumerator.
            return GetEnumeratorInternal(0, 1);
        }
    }
}
