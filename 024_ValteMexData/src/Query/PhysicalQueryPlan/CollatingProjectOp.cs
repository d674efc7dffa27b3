/*
 * Groups rows from a child operator by grouping keys and computes the selector values, and
 * optionally sorts the results. Groups are found as runs of adjacent input rows whose grouping
 * values are equal. The aggregate expressions inside the selectors and sort keys are cleared at
 * each run boundary. Every output row carries extra trailing columns with the sort key values. The
 * sorted path collects all grouped rows first, sorts them on those trailing columns, and then
 * strips the columns off before returning each row.
 */
namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ValteMex.Data.Query.Expressions;

    internal class CollatingProjectOp : ProjectOp
    {
        /// <summary>
        /// The aggregate sub-expressions found in the computed selectors and sort keys, cleared
        /// together whenever a new group starts.
        /// </summary>
        private readonly List<AggregateExpression> aggregateExpressions;
        /// <summary>
        /// Selector fields followed by one field per sort key. With 3 selectors and 2 keys it holds
        /// 5 fields, "SortBy0" at index 3 and "SortBy1" at index 4.
        /// </summary>
        private readonly FieldMetadata[] metadataWithSortKeys;

        public List<Expression> GroupByKeys { get; private set; }

        public List<SortKey> SortKeys { get; set; }

        public CollatingProjectOp(OpBase op, SelectorBase[] selectors, List<Expression> groupByKeys, List<SortKey> sortKeys)
            :
            base(op, selectors)
        {
            if (groupByKeys == null)
            {
                throw new ArgumentNullException("groupByKeys");
            }

            this.GroupByKeys = groupByKeys;
            // A null sort key list becomes an empty one, which sends enumeration down the unsorted
            // path.
            SortKeys = sortKeys ?? new List<SortKey>();

            metadataWithSortKeys = new FieldMetadata[selectors.Length + SortKeys.Count];
            fieldMetadata.CopyTo(metadataWithSortKeys, 0);
            for (int i = 0; i < SortKeys.Count; ++i)
            {
                metadataWithSortKeys[selectors.Length+i] = new FieldMetadata(selectors.Length + i,
                    "SortBy" + i,
                    SortKeys[i].Expression.Type);
            }

            // Takes the expressions of the computed selectors and of the sort keys, and gathers
            // every aggregate expression found inside them into one flat list.
            aggregateExpressions =
                selectors.OfType<ComputedSelector>().Select(delegate(ComputedSelector selector)
                                                                {
                                                                    return selector.Expression;
                                                                }).Concat(
                    SortKeys.Select(delegate(SortKey key){
                                                                        return key.Expression;
                                                                    })).SelectMany
                    (AggregateExpressionFinder.Find).ToList();
        }

        /// <summary>
        /// Any sort key forces full materialization; without one, rows stream group by group.
        /// </summary>
        public override IEnumerator<Tuple> GetEnumerator()
        {
            if (SortKeys.Any())
            {
                return GetSortedEnumerator();
            }

            return GetUnsortedEnumerator();
        }

        private IEnumerator<Tuple> GetSortedEnumerator()
        {
            // Built on the selector metadata only, so the rows handed out lack the trailing sort
            // columns.
            Tuple sampleTuple = new Tuple(fieldMetadata);
            List<Tuple> tuples = new List<Tuple>();

            IEnumerator<Tuple> en = GetUnsortedEnumerator();
            while (en.MoveNext())
            {
                // need to clone it, because currently each next MoveNext changes the tuple returned
                // in the last MoveNext.
                tuples.Add((Tuple) en.Current.Clone());
            }

            // List.Sort is not stable, so rows equal on every key may come out in any order.
            tuples.Sort(delegate(Tuple x, Tuple y)
                            {
                                for (int i = 0; i < SortKeys.Count; ++i)
                                {
                                    int result;
                                    object xo = x[selectors.Length + i];
                                    object yo = y[selectors.Length + i];

                                    // DBNull sorts before all values when ascending and after them
                                    // when descending. Ascending values 3, DBNull, 1 come out as
                                    // DBNull, 1, 3.
                                    if (xo == DBNull.Value && yo == DBNull.Value)
                                    {
                                        result = 0;
                                    }
                                    else if (xo == DBNull.Value)
                                    {
                                        result = SortKeys[i].Ascending ? -1 : 1;
                                    }
                                    else if (yo == DBNull.Value)
                                    {
                                        result = SortKeys[i].Ascending ? 1 : -1;
                                    }
                                    else
                                    {
                                        // Descending order flips the sign of CompareTo. When a key
                                        // ties, the next key decides, and a tie on all keys
                                        // returns 0.
                                        result = ((IComparable) xo).CompareTo(yo)*(SortKeys[i].Ascending ? 1 : -1);
                                    }

                                    if (result != 0)
                                    {
                                        return result;
                                    }
                                }

                                return 0;
                            });

            // One tuple instance is refilled and yielded for every row, so a caller that keeps
            // rows must copy them.
            foreach (Tuple tuple in tuples)
            {
                sampleTuple.ResetValues();
                for (int i = 0; i < sampleTuple.FieldCount; ++i)
                {
                    sampleTuple[i] = tuple[i];
                }
                yield return sampleTuple;
            }

        }

        private IEnumerator<Tuple> GetUnsortedEnumerator()
        {
            // An empty input yields no rows at all, not even one empty group.
            IEnumerator<Tuple> en = Op.GetEnumerator();
            if (en.MoveNext())
            {
                aggregateExpressions.ForEach(expr => expr.Clear());
                Tuple outputTuple = new Tuple(metadataWithSortKeys);
                // Grouping values go into small tuples of their own, so each row's group can be
                // compared with the previous row's group by Equals.
                FieldMetadata[] groupByFields = GroupByKeys.Select((key, i) => new FieldMetadata(i, "GroupBy" + i, key.Type)).ToArray();
                // This is taken from the same first row, so the first pass of the loop does not
                // start a new group.
                Tuple current = GetGroupByValues(en.Current, groupByFields);
                // loop over input
                do
                {
                    Tuple next = GetGroupByValues(en.Current, groupByFields);
                    // A change in grouping values ends the current run. Input keys A, A, B yield
                    // A's row on reaching B, and B's row after the loop. Rows with the same key
                    // that are not adjacent form separate groups.
                    if (!next.Equals(current))
                    {
                        // NOTE: first return outputTuple which has been already calculated for the latest group
                        yield return outputTuple;
                        // prepare to return new groupby field
                        current = next;
                        aggregateExpressions.ForEach(expr => expr.Clear());
                    }

                    // calculate expressions over aggregates
                    outputTuple.ResetValues();
                    for (int i = 0; i < selectors.Length; i++)
                    {
                        outputTuple[i] = selectors[i].Evaluate(en.Current);
                    }
                    for (int i = 0; i < SortKeys.Count; i++)
                    {
                        // Sort key values are stored after the selector columns, at the offsets
                        // the comparer reads.
                        outputTuple[selectors.Length + i] = SortKeys[i].Expression.Evaluate(en.Current);
                    }
                }
                while (en.MoveNext());

                // NOTE: last groupby/aggregation should be returned always
                yield return outputTuple;
            }
            yield break;
        }

        /// <summary>
        /// Evaluates each grouping key on the row, in key order, into a new tuple.
        /// </summary>
        private Tuple GetGroupByValues(Tuple t, FieldMetadata[] groupByMetadata)
        {
            Tuple retTuple = new Tuple(groupByMetadata);
            for (int i = 0; i < groupByMetadata.Length; ++i)
            {
                retTuple[i] = GroupByKeys[i].Evaluate(t);
            }
            
            return retTuple;
        }
    }
}
