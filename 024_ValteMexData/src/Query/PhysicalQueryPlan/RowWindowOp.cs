/*
 * Yields the input rows numbered between two inclusive bounds counted from 1, with both bounds
 * evaluated once against an empty tuple. With WithTotalRows the whole input is read so the total
 * count can be stored in the execution context; otherwise reading stops after the window.
 * Statistics are logged whenever enumeration ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using ValteMex.Data.Query.Expressions;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
	internal class RowWindowOp : SingleInputOp
	{
		internal RowWindowOp(OpBase input, Expression fromRowNumber, Expression toRowNumber, bool withTotalRows, IQueryStatisticsService statsService) : base(input, statsService)
		{
			this.FromRowNumber = fromRowNumber;
			this.ToRowNumber = toRowNumber;
			this.WithTotalRows = withTotalRows;
		}

		internal override ToopleMetadata ToopleMetadata => Children[0].ToopleMetadata;

		internal Expression FromRowNumber { get; set; }

		internal Expression ToRowNumber { get; set; }

		internal bool WithTotalRows { get; set; }

		internal override IEnumerator<IToople> GetEnumeratorInternal()
		{
			Stopwatch watch = Stopwatch.StartNew();
			int rows = 0;

			var tuple = ToopleFactory.MakeToople(ToopleMetadata.Empty);
			
			int from = Convert.ToInt32(FromRowNumber.Evaluate(tuple), CultureInfo.InvariantCulture);
			int to = Convert.ToInt32(ToRowNumber.Evaluate(tuple), CultureInfo.InvariantCulture);
			
			if (from <= 0)
				throw new ArgumentException("Starting row number must be positive.", "fromRowNumber");

			// From 1 to 0 means an empty window: the input is disposed unread and zero rows are
			// logged. It is tested before the to < from rule, which would otherwise reject it.
			if (from == 1 && to == 0)
			{
				//disposes enumerator without iteration
                Op.GetEnumerator().Dispose();
				watch.Stop();
                this.StatisticsService.LogToStatistics(String.Empty, watch.Elapsed, rows, QueryStatisticsType.RowWindowOp);
                yield break;
			}

			if (to < from)
				throw new ArgumentException("Ending row number must not be less than starting row number.", "toRowNumber");

			IEnumerator<IToople> iter;
			if (WithTotalRows)
			{
				int count = 0;
				List<IToople> window = new List<IToople>();
				// Every row is counted, but only in-window rows are copied, since the input may
				// reuse its tuple instance.
				foreach (IToople t in Op)
				{
					count++;
					if (count >= from && count <= to)
						window.Add(t.Copy());
				}

				QueryExecutionContext.Current.Items["TotalRows"] = count;
				iter = window.GetEnumerator();
			}
			else
			{
				// Lazy path: from 3 to 5 skips 2 rows and takes 3, giving rows 3 to 5 and leaving
				// later rows unread; rows are not copied here.
				iter = Op.Skip(from - 1).Take(to - from + 1).GetEnumerator();
			}

			try
			{
				while (iter.MoveNext())
				{
					rows++;
					yield return iter.Current;
				}
			}
			finally
			{
				iter?.Dispose();
				watch.Stop();
                this.StatisticsService.LogToStatistics(String.Empty, watch.Elapsed, rows, QueryStatisticsType.RowWindowOp);
            }
        }
	}
}
