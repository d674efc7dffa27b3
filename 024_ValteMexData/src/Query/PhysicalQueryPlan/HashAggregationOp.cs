/*
 * Groups input rows in hash tables by one or more grouping sets and yields one output row per
 * group per set. For each grouping set, each input row's key finds or creates an
 * AggregationGroupState. That state is published on the current query execution context before the
 * selector and sort expressions are evaluated into the group's output row. Columns grouped by
 * other sets but not by this one come out as NULL and are reported through grouping masks. With
 * sort keys, all group rows are buffered, sorted on trailing sort columns, and emitted without
 * those columns.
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
	internal class HashAggregationOp : ProjectOp
	{
		private static readonly ScalarExpression<DBNull> NullScalarExpression = new ScalarExpression<DBNull>(DBNull.Value, TypeInformation.NullType);

		/// <summary>
		/// Aggregates found in non-column selectors and sort keys; all are cleared whenever a new
		/// group starts.
		/// </summary>
		private readonly List<AggregateExpression> aggregateExpressions;
		/// <summary>
		/// Selector fields followed by one SortBy field per sort key; every group's output row has
		/// this shape.
		/// </summary>
		private readonly ToopleMetadata metadataWithSortKeys;
		/// <summary>
		/// Union of every grouping set's expressions, compared with ExpressionComparer.
		/// </summary>
		private readonly HashSet<IExpression> allGroupingExpressions;
		private readonly ToopleItemCalculation[] allItemCalculations;

		/// <summary>
		/// Per grouping set: the key layout, the groups seen so far, and the calculations to run. A
		/// null set has no key fields, so all rows share one group.
		/// </summary>
		private class GroupingSetState
		{
			public readonly List<Expression> groupingSet;
			public readonly ToopleMetadata metadata;
			public readonly Dictionary<IToople, AggregationGroupState> groupStates;
			public readonly ToopleItemCalculation[] toopleItemCalculations;
			private readonly IDictionary<IFunctionExpression, int> groupingMasks = new Dictionary<IFunctionExpression, int>();
			private readonly HashSet<IExpression> rollupExpressions;

			public GroupingSetState(List<Expression> groupingSet, HashSet<IExpression> allGroupingExpressions, ToopleItemCalculation[] allItemCalculations)
			{
				FieldMetadata[] fieldMetadata = groupingSet != null
					                                ? groupingSet.Select((key, i) => new FieldMetadata(i, "GroupBy" + i, key.Type)).ToArray()
					                                : new FieldMetadata[0];

				metadata = new ToopleMetadata(fieldMetadata);
				groupStates = new Dictionary<IToople, AggregationGroupState>();
				toopleItemCalculations = allItemCalculations;
				this.groupingSet = groupingSet;

				if (groupingSet != null)
				{
					// Example: sets [A, B] and [A] give set [A] the rollup set {B}; the copy keeps
					// ExpressionComparer for matching.
					rollupExpressions = new HashSet<IExpression>(allGroupingExpressions, allGroupingExpressions.Comparer);
					rollupExpressions.ExceptWith(groupingSet);

					if (rollupExpressions.Count > 0)
					{
						// A calculation whose whole expression is rolled up evaluates to NULL
						// instead; one that merely contains such an expression, like B + 1, is
						// kept.
						toopleItemCalculations = Array.ConvertAll(allItemCalculations,
						                                          calculation =>
							                                          rollupExpressions.Contains(calculation.expression)
								                                          ? new ToopleItemCalculation(calculation.index, NullScalarExpression)
								                                          : calculation);
					}
				}
			}

			/// <summary>
			/// Masks are cached in groupingMasks, so each is computed once per grouping set.
			/// </summary>
			public int GetGroupingMask(IFunctionExpression groupingFunctionExpression)
			{
				if (groupingFunctionExpression == null)
					throw new ArgumentNullException("groupingFunctionExpression");

				int groupingMask;

				if (!groupingMasks.TryGetValue(groupingFunctionExpression, out groupingMask))
				{
					groupingMask = ComputeGroupingMask(groupingFunctionExpression.ArgumentExpressions);
					groupingMasks.Add(groupingFunctionExpression, groupingMask);
				}

				return groupingMask;
			}

			/// <summary>
			/// Each argument shifts the mask left and sets the low bit if rolled up here, so the
			/// first argument lands highest. Example: GROUPING(A, B) in set [A] with rollup {B}
			/// gives 0, then 01 = 1; in set [B], 1, then 10 = 2. With no grouping set every bit is
			/// set; past 32 arguments the earliest bits shift out.
			/// </summary>
			private int ComputeGroupingMask(IEnumerable<IExpression> groupingExpressions)
			{
				int mask = 0;

				foreach (IExpression args in groupingExpressions)
				{
					mask <<= 1;

					if (rollupExpressions == null || rollupExpressions.Contains(args))
						mask |= 1;
				}

				return mask;
			}
		}

		private class AggregationGroupState : ValteMex.Data.Query.Expressions.AggregationGroupState
		{
			private readonly GroupingSetState groupingSetState;
			public readonly IToople tupleWithSortValues;

			public AggregationGroupState(GroupingSetState groupingSetState, ToopleMetadata metadataWithSortKeys)
			{
				this.groupingSetState = groupingSetState;
				tupleWithSortValues = ToopleFactory.MakeToople(metadataWithSortKeys);
			}

			public override int GetGroupingMask(IFunctionExpression groupingFunctionExpression)
			{
				return groupingSetState.GetGroupingMask(groupingFunctionExpression);
			}
		}

		private struct ToopleItemCalculation
		{
			public readonly int index;
			public readonly Expression expression;

			public ToopleItemCalculation(int index, Expression expression)
			{
				this.index = index;
				this.expression = expression;
			}
		}

		public List<List<Expression>> GroupingSets { get; private set; }
		public List<SortKey> SortKeys { get; set; }

		/// <summary>
		/// Example: two selectors and one sort key give fields 0 and 1 from the projection's
		/// metadata and field 2 named SortBy0.
		/// </summary>
		internal HashAggregationOp(OpBase op, Selector[] selectors, List<List<Expression>> groupingSets, List<SortKey> sortKeys, IQueryStatisticsService statsService)
			: base(op, selectors, statsService)
		{
			if (groupingSets == null)
				throw new ArgumentNullException("groupingSets");

			GroupingSets = groupingSets;
			SortKeys = sortKeys ?? new List<SortKey>();

			var allMetadataFields = new FieldMetadata[selectors.Length + SortKeys.Count];
			toopleMetadata.Fields.CopyTo(allMetadataFields, 0);

			for (int i = 0; i < SortKeys.Count; i++)
				allMetadataFields[selectors.Length + i] = new FieldMetadata(selectors.Length + i,
				                                                            "SortBy" + i, SortKeys[i].Expression.Type);

			metadataWithSortKeys = new ToopleMetadata(allMetadataFields);

			var expressionsToTest = selectors.Where(s => !(s.Expression is ColumnExpression))
			                                 .Select(selector => selector.Expression)
			                                 .Concat(SortKeys.Select(key => key.Expression));

			aggregateExpressions =
				expressionsToTest.SelectMany(AggregateExpressionFinder.Find).ToList();

			allGroupingExpressions = new HashSet<IExpression>(GroupingSets.SelectMany(groupingSet => groupingSet),
			                                                  ExpressionComparer.Instance);

			allItemCalculations = selectors.Select(selector => selector.Expression)
				.Concat(SortKeys.Select(key => key.Expression))
				.Select((expression, i) => new ToopleItemCalculation(i, expression))
				.ToArray();
		}

		internal override IEnumerator<IToople> GetEnumeratorInternal()
		{
			Stopwatch watch = Stopwatch.StartNew();
			int rows = 0;
			// Both enumerators are lazy, so grouping, and the check for a query execution context,
			// run on the first MoveNext rather than here.
			IEnumerator<IToople> tuples = SortKeys.Any() ? GetSortedEnumerator() : GetUnsortedEnumerator();

			try
			{
				while (tuples.MoveNext())
				{
					rows++;
					yield return tuples.Current;
				}
			}
			finally
			{
				watch.Stop();
				StatisticsService.LogToStatistics(string.Empty, watch.Elapsed, rows, QueryStatisticsType.HashAggregationOp);
			}
		}

		/// <summary>
		/// Buffers copies of all group rows, sorts them, then streams them through one reused tuple
		/// sized to the selectors, dropping the sort columns; callers must copy a row before
		/// advancing.
		/// </summary>
		private IEnumerator<IToople> GetSortedEnumerator()
		{
			IToople tuple = ToopleFactory.MakeToople(toopleMetadata);
			var sortedTuples = new List<IToople>();

			IEnumerator<IToople> unsortedTuples = GetUnsortedEnumerator();
			while (unsortedTuples.MoveNext())
				sortedTuples.Add(unsortedTuples.Current.Copy());

			// Keys are compared in order until one differs; NULL sorts first when ascending and
			// last when descending. Example: ascending [3, NULL, 1] becomes NULL, 1, 3. List.Sort
			// is unstable, so ties may come out in any order.
			sortedTuples.Sort((x, y) =>
				{
					for (int i = 0; i < SortKeys.Count; i++)
					{
						int result;
						object valueX = x[metadataWithSortKeys.Fields.Count - SortKeys.Count + i];
						object valueY = y[metadataWithSortKeys.Fields.Count - SortKeys.Count + i];
						if (valueX == DBNull.Value && valueY == DBNull.Value)
							result = 0;
						else if (valueX == DBNull.Value)
							result = SortKeys[i].Ascending ? -1 : 1;
						else if (valueY == DBNull.Value)
							result = SortKeys[i].Ascending ? 1 : -1;
						else
							result = ((IComparable)valueX).CompareTo(valueY) * (SortKeys[i].Ascending ? 1 : -1);

						if (result != 0)
							return result;
					}
					return 0;
				});
			foreach (IToople t in sortedTuples)
			{
				tuple.ResetValues();
				for (int i = 0; i < tuple.FieldCount; i++)
					tuple[i] = t[i];
				yield return tuple;
			}
		}

		private IEnumerator<IToople> GetUnsortedEnumerator()
		{
			var queryExecutionContext = QueryExecutionContext.Current as IQueryExecutionContextInternal;
			if (queryExecutionContext == null) throw new InvalidOperationException("QueryExecutionContext not available.");

			// DefaultIfEmpty turns an empty GroupingSets into a single null set, which puts every
			// row in one overall group.
			GroupingSetState[] groupingSetStates =
				GroupingSets.DefaultIfEmpty().Select(groupingSet => new GroupingSetState(groupingSet, allGroupingExpressions, allItemCalculations)).ToArray();

			foreach (IToople tuple in Op)
			{
				for (int i = 0, numGroupingSetStates = groupingSetStates.Length; i < numGroupingSetStates; i++)
				{
					GroupingSetState groupingSetState = groupingSetStates[i];
					// A fresh key tuple per row is needed because a new group keeps it as its
					// dictionary key.
					IToople groupByValues = ToopleFactory.MakeToople(groupingSetState.metadata);

					groupByValues = GetGroupByValues(groupingSetState.groupingSet, tuple, groupByValues);

					AggregationGroupState groupState;
					bool newGroup;

					if (newGroup = !groupingSetState.groupStates.TryGetValue(groupByValues, out groupState))
					{
						groupingSetState.groupStates[groupByValues] = groupState = new AggregationGroupState(groupingSetState, metadataWithSortKeys);
					}

					// Published before clearing or evaluating, so the expressions below run in
					// this group's context.
					queryExecutionContext.AggregationGroupState = groupState;

					if (newGroup)
						ClearAggregateExpressionStates();

					// Each row overwrites the group's output values, so after the last row they
					// hold the last evaluation.
					foreach (ToopleItemCalculation calculation in groupingSetState.toopleItemCalculations)
					{
						groupState.tupleWithSortValues[calculation.index] = calculation.expression.Evaluate(tuple);
					}
				}
			}

			foreach (GroupingSetState groupingSetState in groupingSetStates)
			{
				if (groupingSetState.groupStates.Count > 0)
				{
					foreach (AggregationGroupState groupState in groupingSetState.groupStates.Values)
						yield return groupState.tupleWithSortValues;
				}
				else if (groupingSetState.groupingSet == null)
				{
					yield return MakeEmptyGroupsToople(queryExecutionContext, groupingSetState);
				}
			}

			queryExecutionContext.AggregationGroupState = null;
		}

		protected void ClearAggregateExpressionStates()
		{
			aggregateExpressions.ForEach(expr => expr.Clear());
		}

		/// <summary>
		/// Evaluates only the selectors once on a reset input-shaped row, with every aggregate told
		/// to skip input evaluation, then clears the aggregates.
		/// </summary>
		private IToople MakeEmptyGroupsToople(IQueryExecutionContextInternal queryExecutionContext, GroupingSetState groupingSetState)
		{
			IToople emptyToople = ToopleFactory.MakeToople(Op.ToopleMetadata);
			emptyToople.ResetValues();

			var aggregationGroupState = new AggregationGroupState(groupingSetState, metadataWithSortKeys);

			foreach (AggregateExpression aggregateExpression in aggregateExpressions)
				aggregationGroupState.GetAggregateExpressionState(aggregateExpression).SkipInputEvaluation = true;

			queryExecutionContext.AggregationGroupState = aggregationGroupState;
			int i = 0;
			foreach (Selector s in selectors)
			{
				aggregationGroupState.tupleWithSortValues[i] = s.Expression.Evaluate(emptyToople);
				i++;
			}
			aggregateExpressions.ForEach(expr => expr.Clear());
			return aggregationGroupState.tupleWithSortValues;
		}

		/// <summary>
		/// The loop runs over the key tuple's field count, zero for the null set, so a null
		/// groupingSet is never indexed.
		/// </summary>
		protected IToople GetGroupByValues(List<Expression> groupingSet, IToople t, IToople currentGroupByValues)
		{
			for (int i = 0, fieldCount = currentGroupByValues.FieldCount; i < fieldCount; i++)
			{
				currentGroupByValues[i] = groupingSet[i].Evaluate(t);
			}
			return currentGroupByValues;
		}
	}
}
