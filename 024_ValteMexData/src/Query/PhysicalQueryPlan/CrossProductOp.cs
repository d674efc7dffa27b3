/*
 * Pairs every row of the first child with every row of the second and yields them as one joined
 * tuple, whose fields are the first child's fields followed by the second's. The second child is
 * read once into a buffer. The first child is then streamed, and each of its rows is combined with
 * every buffered row. The metadata is built lazily from both children, so both must be in place
 * before it is first read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class CrossProductOp : OpBase
    {
        /// <summary>
        /// Stays null until ToopleMetadata is first read, and is cached after that.
        /// </summary>
        private ToopleMetadata toopleMetadata;

        internal CrossProductOp(IQueryStatisticsService statsService)
            : base(statsService)
        {
        }

        internal override ToopleMetadata ToopleMetadata
        {
            get
            {
                if (this.toopleMetadata == null)
                {
                    this.BuildFieldMetadata();
                }
                return this.toopleMetadata;
            }
        }

        internal override IEnumerator<IToople> GetEnumeratorInternal()
        {
            Stopwatch watch = Stopwatch.StartNew();
            // One joined tuple is reused and yielded for every output row, so a consumer that
            // keeps rows must copy them.
            var tuple = new ToopleJoin(this.ToopleMetadata);

            EnumerableBuffer<IToople> innerTuples = new EnumerableBuffer<IToople>();
            foreach (var t in Children[1])
            {
                // Copies are buffered because an input may yield a single reused tuple object, as
                // this operator itself does.
                innerTuples.Add(t.Copy());
            }
            int rows = 0;
            try
            {
                // If the second input is empty, the first child is never enumerated and no rows
                // are produced. With 3 left rows and 2 buffered rows, 6 rows are yielded and rows
                // ends at 6.
                if (innerTuples.Count > 0)
                {
                    foreach (var innerTuple in Children[0])
                    {
                        tuple.Tooples[0] = innerTuple;
                        foreach (var outerTuple in innerTuples)
                        {
                            rows++;
                            tuple.Tooples[1] = outerTuple;
                            yield return tuple;
                        }
                    }
                }
            }
            finally
            {
                watch.Stop();

                // Runs in finally, so statistics are logged even when the consumer stops early and
                // disposes the enumerator. The elapsed time also includes the time the consumer
                // spends between rows.
                this.StatisticsService.LogToStatistics(string.Empty, watch.Elapsed, rows, QueryStatisticsType.CrossProductOp);
            }
        }

        private void BuildFieldMetadata()
        {
            FieldMetadata[] fields = new FieldMetadata[Children[0].ToopleMetadata.Fields.Count + Children[1].ToopleMetadata.Fields.Count];

            // insert the fields from the first input
            Children[0].ToopleMetadata.Fields.CopyTo(fields, 0);

            // append the fields from the second input
            int leftSideFieldCount = Children[0].ToopleMetadata.Fields.Count;
            for (int i = 0; i < Children[1].ToopleMetadata.Fields.Count; ++i)
            {
                // Right-side fields are re-indexed after the left ones: with 2 left fields and 3
                // right fields, right field 0 becomes index 2.
                fields[leftSideFieldCount + i] = new FieldMetadata(leftSideFieldCount + i,
                    Children[1].ToopleMetadata.Fields[i].Name, Children[1].ToopleMetadata.Fields[i].FieldType);
            }

            this.toopleMetadata = new ToopleMetadata(fields);
        }
    }
}
