/*
 * Streams only the input rows for which a boolean expression holds, unchanged and in input order.
 * When enumeration ends or is abandoned, it logs the expression text, the elapsed time and the
 * number of rows passed to the statistics service.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
	internal class FilterOp : SingleInputOp
	{
		internal FilterOp(OpBase input, Expression expression, IQueryStatisticsService statsService) : base(input, statsService)
		{
			if (expression == null)
				throw new ArgumentException("expression");

			this.expression = expression;
		}


		internal Expression Expression { get { return expression; } }

		internal override ToopleMetadata ToopleMetadata { get { return Children[0].ToopleMetadata; } }

		internal override IEnumerator<IToople> GetEnumeratorInternal()
		{
			int rows = 0;
			Stopwatch watch = Stopwatch.StartNew();
			try
			{
				foreach (IToople toople in Op)
				{
					// The result is unboxed to bool, so the expression must yield a non-null
					// boolean for every row.
					if ((bool)expression.Evaluate(toople))
					{
						rows++;
						yield return toople;
					}
				}
			}
			finally
			{
				watch.Stop();
				StatisticsService.LogToStatistics(expression.ToString(), watch.Elapsed, rows, QueryStatisticsType.FilterOp);
			}
		}

		private readonly Expression expression;
	}
}
