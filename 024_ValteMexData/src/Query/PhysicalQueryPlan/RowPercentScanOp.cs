/*
 * Returns the leading given percent of its input's rows. The input is fully read and cloned into a
 * list, and the percentage is evaluated once. The leading rows are then yielded and counted for
 * statistics.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using ValteMex.Data.Query.Expressions;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
	internal class RowPercentScanOp : SingleInputOp
	{
		internal RowPercentScanOp(OpBase input, Expression percentage, IQueryStatisticsService statsService) : base(input, statsService)
		{
            Percentage = percentage;
		}

        internal Expression Percentage { get; set; }

		internal override ToopleMetadata ToopleMetadata => Children[0].ToopleMetadata;

		internal override IEnumerator<IToople> GetEnumeratorInternal()
		{
			Stopwatch watch = Stopwatch.StartNew();
			List<IToople> rows = Op.Select(tuple => (IToople) tuple.Clone()).ToList();
			
			// Evaluated against an empty tuple, so the percentage expression cannot read any
			// column.
			int percent = Convert.ToInt32(this.Percentage.Evaluate(ToopleFactory.MakeToople(ToopleMetadata.Empty)),
				CultureInfo.InvariantCulture);
			// Rounds up: 7 rows at 30 percent gives 2.1, so 3 rows; above 100 percent the count
			// exceeds the list and GetRange throws.
			int rowCount = Decimal.ToInt32(Math.Ceiling((decimal)rows.Count*percent/100m));

			using (var iter = rows.GetRange(0, rowCount).GetEnumerator())
			{
				int count = 0;
				try
				{
					while (iter.MoveNext())
					{
						count++;
						yield return iter.Current;
					}
				}
				finally
				{
					watch.Stop();
					this.StatisticsService.LogToStatistics(String.Empty, watch.Elapsed, count, QueryStatisticsType.RowPercentOp);
				}
			}
		}

	}
}
