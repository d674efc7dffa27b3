/*
 * Streams its single input and yields each distinct tuple once, in first-seen order. Copies of
 * every emitted tuple are kept in a hash set that uses IToople equality, so memory grows with the
 * number of distinct rows. The output metadata is the input's unchanged.
 */
using System.Collections.Generic;
using System.Diagnostics;

using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class DeduplicationOp : SingleInputOp
    {
        internal DeduplicationOp(OpBase op, IQueryStatisticsService statsService)
            : base(op, statsService)
        {
            ArgumentCheck.NotNull(op, "op");
        }
        internal override ToopleMetadata ToopleMetadata
        {
            get { return this.Op.ToopleMetadata; }
        }

        internal override IEnumerator<IToople> GetEnumeratorInternal()
        {
            Stopwatch watch = Stopwatch.StartNew();
            int rows = 0;

            var uniqueTuples = new HashSet<IToople>();

            try
            {
                foreach (IToople tuple in this.Op)
                {
                    // The tuple is copied before storing because the input may reuse one tuple
                    // object between rows.
                    IToople copy = tuple.Copy();
                    if (uniqueTuples.Add(copy))
                    {
                        rows++;
                        yield return copy;
                    }
                }
            }
            finally
            {
                watch.Stop();

                this.StatisticsService.LogToStatistics(string.Empty, watch.Elapsed, rows, QueryStatisticsType.DeduplicationOp);
            }
        }
    }
}
