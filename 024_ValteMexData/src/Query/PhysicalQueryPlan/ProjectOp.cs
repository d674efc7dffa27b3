/*
 * Projects each row of its input operator into a new tuple by evaluating every selector's
 * expression against it, with field i of the output described by and filled from selector i.
 */
using ValteMex.Data.Utility;
using System.Collections.Generic;
using System.Diagnostics;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class ProjectOp : SingleInputOp
    {
        protected readonly Selector[] selectors;
        protected readonly ToopleMetadata toopleMetadata;

        internal ProjectOp(OpBase input, Selector[] selectors, IQueryStatisticsService statsService) : base(input, statsService)
        {
            ArgumentCheck.NotNull(input, "input");
            ArgumentCheck.NotNull(selectors, "selectors");

            this.selectors = selectors;

            var fieldsMetadata = new FieldMetadata[selectors.Length];
            for (int i = 0; i < selectors.Length; ++i)
                fieldsMetadata[i] = new FieldMetadata(i, selectors[i].Name, selectors[i].Expression.Type, selectors[i].XmlPath);
            this.toopleMetadata = new ToopleMetadata(fieldsMetadata);
        }

        internal override ToopleMetadata ToopleMetadata => this.toopleMetadata;

        internal IEnumerable<Selector> Selectors
        {
            get { return this.selectors; }
        }

        internal override IEnumerator<IToople> GetEnumeratorInternal()
        {
            Stopwatch watch = Stopwatch.StartNew();
            int rows = 0;

            // One tuple is allocated and refilled for every input row, so each yielded tuple is
            // the same object and a consumer must copy its values before advancing; ResetValues
            // runs before each refill.
            IToople tuple = ToopleFactory.MakeToople(this.toopleMetadata);
            try
            {
                foreach (IToople input in this.Op)
                {
                    rows++;
                    tuple.ResetValues();

                    for (int i = 0; i < this.selectors.Length; i++)
                    {
                        tuple[i] = this.selectors[i].Expression.Evaluate(input);
                    }

                    yield return tuple;
                }
            }
            finally
            {
                watch.Stop();
                // Runs when enumeration completes or the enumerator is disposed, so the row count
                // reflects only rows actually read.
                StatisticsService.LogToStatistics(string.Empty, watch.Elapsed, rows, QueryStatisticsType.ProjectionOp);
            }
        }
    }

}
