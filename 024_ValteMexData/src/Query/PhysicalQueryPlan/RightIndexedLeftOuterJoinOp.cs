using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    /// <summary>
    /// A left outer join that hashes the whole right input on its join keys, then streams the left
    /// input. Every left row is yielded at least once.
    /// </summary>
    class RightIndexedLeftOuterJoinOp : IndexedOuterJoinOp
    {
        internal RightIndexedLeftOuterJoinOp(
            IList<OpBase> inputs,
            IList<ValteMex.Data.Utility.TypeInformation> keyPairTypes,
            IList<System.Func<IToople, object>[]> keyValueGetterPairs,
            IQueryStatisticsService statsService)
			: base(inputs, keyPairTypes, keyValueGetterPairs, statsService) { }
		
		internal override IEnumerator<IToople> GetEnumeratorInternal()
		{
            /*
             * left = [{id:0}, ...]
             * right = [{id:0}, ...]
             * 
             * join on left.id = right.id
             * 
             * left outer join(left, right) -> output every tuple in Left with matching tuples in Right, or null if no match
             */

            Stopwatch watch = Stopwatch.StartNew();
			int rows = 0;
			var tuple = new ToopleJoin(toopleMetadata);
            // Placeholder tuples keep ToopleJoin's field offsets valid while only one side holds
            // real data.
            var nullTupleChild0 = ToopleFactory.MakeToople(Children[0].ToopleMetadata, DBNull.Value);
            var nullTupleChild1 = ToopleFactory.MakeToople(Children[1].ToopleMetadata, DBNull.Value);

            // Keys are compared per column with type-aware equality comparers, so object arrays
            // can act as dictionary keys.
            IndexedJoinIndexComparer comparer = new IndexedJoinIndexComparer(keyPairTypes.Select(t => TypeHelper.GetTypeEqualityComparer(t)).ToArray());
            Dictionary<object[], EnumerableBuffer<IToople>> index = new Dictionary<object[], EnumerableBuffer<IToople>>(comparer);

            // Have to buffer building index key
            object[] indexKey = new object[keyValueGetterPairs.Count];

            // Build indexes on right side.
            tuple.Tooples[0] = nullTupleChild0;
            // While the index is built, side 0 is the null placeholder, so the right-side key
            // getters only read side 1.
            foreach (var tupleChild1 in Children[1])
            {
                tuple.Tooples[1] = tupleChild1;

                // Buffer building index key.
                for (int i = indexKey.Length - 1; i >= 0; i--)
                    indexKey[i] = keyValueGetterPairs[i][1](tuple);

                // Test if there are any existing tuples with the given index.
                EnumerableBuffer<IToople> matches;
                // The key array is reused between rows, so it must be cloned before it is stored.
                // Storing the shared buffer would change keys already in the dictionary.
                if (!index.TryGetValue(indexKey, out matches))
                    index[CloneKey(indexKey)] = matches = new EnumerableBuffer<IToople>();
                // The right input may reuse its tuple instance, so each buffered match is cloned.
                matches.Add((IToople)tupleChild1.Clone());
            }

            // Iterate over left side.
			try
			{
                foreach (var tupleChild0 in Children[0])
				{
                    tuple.Tooples[0] = tupleChild0;
                    // Side 1 is reset to the null tuple before the key is evaluated, so a leftover
                    // match from the previous row cannot leak into an unmatched output.
                    tuple.Tooples[1] = nullTupleChild1;

                    // Buffer building index key.
                    for (int i = indexKey.Length - 1; i >= 0; i--)
                        indexKey[i] = keyValueGetterPairs[i][0](tuple);

                    // Test if there are any existing tuples with the given index.
                    EnumerableBuffer<IToople> matches;
                    if (index.TryGetValue(indexKey, out matches))
                    {
                        foreach (var m in matches)
                        {
                            tuple.Tooples[1] = m;
                            // The same ToopleJoin instance is yielded each time, so consumers must
                            // copy it if they keep it.
                            rows++; yield return tuple;
                        }
                    }
                    else
                    {
                        rows++; yield return tuple;
                    }
				}
            }
            finally
            {
                watch.Stop();
                this.StatisticsService.LogToStatistics(String.Empty, watch.Elapsed, rows, QueryStatisticsType.RightIndexedLeftOuterJoinOp);
            }
        }
    }
}
