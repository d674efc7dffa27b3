/*
 * Left outer join on key equality. Every left row is read and grouped in a dictionary by its key
 * values. Each right row is then looked up by its own key and paired with every left row of that
 * key, and left groups that no right row reached are emitted last with a right side of DBNull
 * values. The same joined tuple object is refilled and yielded for every output row, so a consumer
 * must copy it before advancing. Prefetch filters built from the buffered left rows are registered
 * before the right child is read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class LeftIndexedLeftOuterJoinOp : IndexedOuterJoinOp
    {
        /// <summary>
        /// Passed to PrefetchFilterBuilder and read by PhysicalQueryPlanDumper for its filter
        /// attribute.
        /// </summary>
        internal Expression Condition { get; }

        internal LeftIndexedLeftOuterJoinOp(IList<OpBase> inputs, Expression condition, IList<TypeInformation> keyPairTypes, IList<Func<IToople, object>[]> keyValueGetterPairs, IQueryStatisticsService statisticsService) :
            base(inputs, keyPairTypes, keyValueGetterPairs, statisticsService)
        {
            Condition = condition;
        }

        internal override IEnumerator<IToople> GetEnumeratorInternal()
        {
            var watch = Stopwatch.StartNew();
            var rows = 0;

            var joinedTuple = new ToopleJoin(toopleMetadata);
            // Rows of DBNull values, built once and reused as the empty side of a joined row.
            var nullTupleChild0 = ToopleFactory.MakeToople(Children[0].ToopleMetadata, DBNull.Value);
            var nullTupleChild1 = ToopleFactory.MakeToople(Children[1].ToopleMetadata, DBNull.Value);

            var indexedJoinIndexComparer = new IndexedJoinIndexComparer(keyPairTypes.Select(TypeHelper.GetTypeEqualityComparer).ToArray());
            // The comparer is built from keyPairTypes, with one equality comparer per key column.
            // Each value is a node of nonPairedLeftTuples, so a matched group can be unlinked from
            // that list in constant time.
            var index = new Dictionary<object[], LinkedListNode<EnumerableBuffer<IToople>>>(indexedJoinIndexComparer);
            var nonPairedLeftTuples = new LinkedList<EnumerableBuffer<IToople>>();

            var numberOfRowsSize = 0L;
            // One working key array, overwritten for every row; this is why the dictionary must be
            // given a copy whenever a new key is stored.
            var indexKey = new object[keyValueGetterPairs.Count];
            // The right slot holds the null row while left keys are read, so the getters always
            // see a complete joined row.
            joinedTuple.Tooples[1] = nullTupleChild1;
            foreach (var tuple in Children[0])
            {
                joinedTuple.Tooples[0] = tuple;
                for (var i = indexKey.Length - 1; i >= 0; i--)
                {
                    indexKey[i] = keyValueGetterPairs[i][0](joinedTuple);
                }

                if (!index.TryGetValue(indexKey, out var tuples))
                {
                    // A new key gets a fresh buffer appended to the unpaired list. The dictionary
                    // keeps a clone of the key because indexKey changes on the next row. Example:
                    // left keys A, A, B give two buffers, A holding two rows and B holding one.
                    index[CloneKey(indexKey)] = tuples = nonPairedLeftTuples.AddLast(new EnumerableBuffer<IToople>());
                }

                // Rows are stored as clones, so each buffered row is its own object rather than
                // the one the child enumerator handed out.
                tuples.Value.Add(tuple.Clone() as IToople);
                ++numberOfRowsSize;
            }

            // With no left rows nothing can be emitted, so the method ends here, before the try
            // block, and logs no statistics.
            if (numberOfRowsSize == 0)
            {
                yield break;
            }

            var prefetchFilters = PrefetchFilterBuilder.Build(Condition, joinedTuple, Children[0].ToopleMetadata.Fields.Count, false, numberOfRowsSize,
                nonPairedLeftTuples.SelectMany(x => (IEnumerable<IToople>)x));
            PrefetchFilterManager.Current.AddFilters(prefetchFilters);
            try
            {
                foreach (var rightTuple in Children[1])
                {
                    // The left slot is set to the null row so the right-side getters never see the
                    // last buffered left row.
                    joinedTuple.Tooples[0] = nullTupleChild0;
                    joinedTuple.Tooples[1] = rightTuple;

                    for (var i = indexKey.Length - 1; i >= 0; i--)
                    {
                        indexKey[i] = keyValueGetterPairs[i][1](joinedTuple);
                    }

                    if (index.TryGetValue(indexKey, out var matchedLeftTuples))
                    {
                        // A node's List becomes null once it is removed from its LinkedList, so a
                        // group is unlinked only on its first match. Later right rows with the
                        // same key still pair with it.
                        if (matchedLeftTuples.List != null)
                        {
                            nonPairedLeftTuples.Remove(matchedLeftTuples);
                        }

                        // Continuing the example, a right row with key A yields two rows, one per
                        // buffered A row; a right row with key C finds nothing and yields none.
                        foreach (var leftTuple in matchedLeftTuples.Value)
                        {
                            joinedTuple.Tooples[0] = leftTuple;
                            ++rows;
                            yield return joinedTuple;
                        }
                    }
                }

                // Only groups that no right row matched remain in the list; in the example, B's
                // single row comes out here with the null right side.
                joinedTuple.Tooples[1] = nullTupleChild1;
                foreach (var rowSet in nonPairedLeftTuples)
                {
                    foreach (var nonPairedLeftTuple in rowSet)
                    {
                        joinedTuple.Tooples[0] = nonPairedLeftTuple;
                        ++rows;
                        yield return joinedTuple;
                    }
                }
            }
            finally
            {
                //we don't have a complete result if we fail
                watch.Stop();
                // Runs when enumeration ends, throws or is disposed early, and logs the rows
                // yielded up to that point.
                StatisticsService.LogToStatistics(string.Empty, watch.Elapsed, rows, QueryStatisticsType.LeftIndexedLeftOuterJoinOp);
            }
        }
    }
}
