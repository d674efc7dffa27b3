/*
 * Specializes the indexed full outer join without adding state; the constructor forwards every
 * argument unchanged and enumeration reuses the inherited join.
 */
using System.Collections.Generic;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class RightIndexedFullOuterJoinOp : IndexedFullOuterJoinOp
    {
        internal RightIndexedFullOuterJoinOp(
            IList<OpBase> inputs,
            IList<ValteMex.Data.Utility.TypeInformation> keyPairTypes,
            IList<System.Func<IToople, object>[]> keyValueGetterPairs,
            IQueryStatisticsService statsService)
            : base(inputs, keyPairTypes, keyValueGetterPairs, statsService) { }

        internal override IEnumerator<IToople> GetEnumeratorInternal()
        {
            // RightSideIndex goes first and LeftSideIndex second, and statistics are tagged with
            // this operator's own type.
            return GetEnumeratorInternal(RightSideIndex, LeftSideIndex, QueryStatisticsType.RightIndexedFullOuterJoinOp);
        }
    }
}
