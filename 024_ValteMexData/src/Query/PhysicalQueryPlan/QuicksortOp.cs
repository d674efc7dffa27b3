using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    /// <summary>
    /// Sorts every input row in memory by the sort keys and yields them in order. Rows with equal
    /// keys come out in no guaranteed order, since List.Sort is not stable.
    /// </summary>
    internal class QuicksortOp : SingleInputOp
    {
        private readonly List<SortKey> sortKeys;

        private readonly TupleComparer comparer;

        internal QuicksortOp(OpBase input, List<SortKey> sortKeys, IQueryStatisticsService statsService) : base(input, statsService)
        {
            this.sortKeys = sortKeys;
            comparer = new TupleComparer(sortKeys);
        }

        internal IEnumerable<SortKey> SortKeys
        {
            get { return sortKeys; }
        }

        internal override ToopleMetadata ToopleMetadata
        {
            get { return Children[0].ToopleMetadata; }
        }

        internal override IEnumerator<IToople> GetEnumeratorInternal()
        {
            Stopwatch watch = Stopwatch.StartNew();
            int rows = 0;
            var toople = new List<IToople>(100);

			// Must copy all tuples into a list because the input reuses its tuple instances.
			foreach (IToople tuple in Op)
				toople.Add(tuple.Copy());

            try
            {
				if (toople.Count > 0)
				{
                    // Null keys sort first when ascending and last when descending. For example,
                    // with keys 3, null and 1 ascending, the order is null, 1, 3.
                    toople.Sort(comparer);

				    // Strictly speaking, exceptions could be thrown by the Toople Compare function, and therefore also by Sort. 
                    // That is why the statistics have to be logged under finally.
                    foreach (IToople tuple in toople)
                    {
                        rows++;
                        yield return tuple;
                    }
				}
            }
            finally
            {
                watch.Stop();
                // Rows counts only the rows actually yielded, so a consumer that stops early logs
                // a smaller number than the input size.
                StatisticsService.LogToStatistics(string.Empty, watch.Elapsed, rows, QueryStatisticsType.QuickSortOp);
            }
        }

		//Put this here, instead of using a lambda, since it would otherwise ruin efficiency when you have a large recordset
        //and sortKeys isn't known at compile-time.
        private class TupleComparer : IComparer<IToople>
        {
            private readonly List<SortKey> sortKeys;

            public TupleComparer(List<SortKey> sortKeys)
			{
			    this.sortKeys = sortKeys;
			}

            /// <summary>
            /// Later keys only break ties left by earlier keys. Non-null key values must implement
            /// IComparable, or the cast throws.
            /// </summary>
            public int Compare(IToople x, IToople y)
            {
                for (int i = sortKeys.Count, j = 0; j < i; j++)
                {
                    int retVal;

                    object keyValueX = sortKeys[j].Expression.Evaluate(x);
                    object keyValueY = sortKeys[j].Expression.Evaluate(y);

                    if (keyValueX == DBNull.Value && keyValueY == DBNull.Value)
                        retVal = 0;
                    else if (keyValueX == DBNull.Value)
                        retVal = sortKeys[j].Ascending ? -1 : 1;
                    else if (keyValueY == DBNull.Value)
                        retVal = sortKeys[j].Ascending ? 1 : -1;
                    else
                        retVal = ((IComparable)keyValueX).CompareTo((IComparable)keyValueY)*(sortKeys[j].Ascending ? 1 : -1);

                    if (retVal != 0)
                        return retVal;
                }
                return 0;
            }
        }

    }
}
