#region Usings

using Antlr.Runtime.Misc;

using ValteMex.Data.Query.LogicalQueryPlan;
using ValteMex.Data.Query.Processor.PrePostConditions;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace ValteMex.Data.Query.Processor
{
	/// <summary>
	/// Rewrites the statement tree so an outer WHERE condition, or its parts, is copied into inner
	/// FROM-clause subqueries before execution. Instance fields track the current traversal
	/// context, so one instance serves one statement; nested statements get a fresh instance.
	/// </summary>
	internal class WhereClausePushdown : ParseTreeDuplicator, IPreProcessorStep
	{
		#region InnerTypes

		/// <summary>
		/// Invokes the callback for every nested SELECT it reaches in an expression. It does not
		/// descend into that SELECT itself.
		/// </summary>
		private class SubqueryFinder : DefaultSwqlExpressionVisitor
		{
			private readonly Action<SelectStatement> action;

			public SubqueryFinder(Action<SelectStatement> action)
			{
				this.action = action;
			}

			internal override void Visit(SelectStatement statement)
			{
				action(statement);
			}
		}

		#endregion

		#region Fields

		private bool processingSelect;
		private PreProcessorState state;
		private readonly IDataProviderCatalog dataProviderCatalog;
		private SelectStatement currentStatement;
		private SwqlExpression remainingWhereExpression;
		private bool processingUnion;
		private string currentSourceAlias;
		private JoinClause currentJoinClause;

		#endregion

		#region Constructors

		public WhereClausePushdown(IDataProviderCatalog dataProviderCatalog)
		{
			this.dataProviderCatalog = dataProviderCatalog;
		}

		#endregion

		#region IPreProcessorStep Implementation

		public void CheckPreConditions(SelectStatement processedStatement)
		{
			processedStatement.Accept(new AllEntityExpressionsHaveStoragePropertyRefs());
		}

		public void CheckPostConditions(SelectStatement processedStatement)
		{
		}

		public SelectStatement Process(SelectStatement statement, PreProcessorState preProcessorState)
		{
			ArgumentCheck.NotNull(preProcessorState, "preProcessorState");

			this.state = preProcessorState;
			return (SelectStatement)statement.Accept(this);
		}
		
		#endregion

		#region ISwqlExpressionVisitorOfT<SwqlExpression> Members

		internal override SwqlExpression Visit(SelectStatement statement)
		{
			// A second SELECT reached while the flag is set is nested inside the outer statement,
			// such as a FROM source, join or union.
			if (processingSelect)
			{
				// We are processing a subquery, since we access the visit method recursively (look below)  
				var subState = state.SubQueries[statement.Tag];

				// Checking if this is the statement into which a where clause can be pushed down
				if ((!statement.SelectClause.TopDefined) &&
					(!processingUnion) &&
					(currentSourceAlias != null) &&
					(remainingWhereExpression != null))
				{
					// We can not push down the where clause to the TOP select
					// We can not push down to a union select
					// We can not push down to a construct select (we would not have a name) -> therefore checking currentSourceAlias is not neccessary anymore due to the checks above
					var statementIsPassthrough = PassThroughEvaluator.CanExecuteUsingPassThrough(dataProviderCatalog, subState, statement, true);
					var statementDataProvider = GetDataProvider(subState);

					// We could push the where condition down
					// We just have to check which part of the expression can be pushed down

					var statementClosure = statement;

					// A column reference may move inward only if the subquery exposes the same
					// property as a non-aggregate column. Filtering before an aggregate would
					// change the aggregated result.
					Predicate<EntityExpression> canPushdownEntity = entity =>
					{
						if (entity.PropertyRef == null)
						{
							return false;
						}
						
						return statementClosure.SelectClause.Columns.Any((ColumnExpression column) => column.PropertyRef.Identity == entity.PropertyRef.Identity && !AggregateExpressionFinder.ContainsAggregates(column.Expression));
					};

					// A nested SELECT inside a pushed condition must run on the same single
					// provider as the target statement, so the combined query can still run as a
					// passthrough.
					Predicate<SelectStatement> canPushdownSubquery = subquery =>
					{
						if (!statementIsPassthrough)
						{
							// If the statement is not passthrough, then we will not be pushing pieces of the
							// predicate down into it, so this function should return true, otherwise we would never
							// push the resulting expression into the first part of the from clause
							return true;
						}
						
						var subqueryState = state.SubQueries[subquery.Tag];
						return PassThroughEvaluator.CanExecuteUsingPassThrough(dataProviderCatalog, subqueryState, subquery, true) &&
							ReferenceEquals(statementDataProvider, GetDataProvider(subqueryState));
					};

					// If we have an outer join, we cannot push the left-hand side of any where statement down.
					// The following condition determines whether this rule must be followed while
					//	processing this statement.
					bool statementIsOuterJoin = (currentJoinClause != null && currentJoinClause.Type != JoinType.Inner);

					// With an outer join, the last argument is false, so the pushed part is only
					// copied. The remaining expression below keeps the full condition, because the
					// join can reintroduce rows the inner filter removed.
					ExclusiveExpressionResult exclusiveResult = ExclusiveExpressionFinder.GetExclusiveExpression(state, remainingWhereExpression, currentSourceAlias, canPushdownEntity, canPushdownSubquery, !statementIsOuterJoin);

					// If the entire expression can not be pushed down we push partial expressions down
					if (exclusiveResult.Exclusive != null)
					{	
						// Making sure that the query is not a pass through or that there are not functions that will break things if pushed down
						if (!(statementIsPassthrough && statementDataProvider != null && NonPassthroughFunctionFinder.FindFunctions(statementDataProvider, dataProviderCatalog, exclusiveResult.Exclusive, false).Any()))
						{
							bool whereClauseContainsSubquery = false;
							// The lambda only sets a flag, so the finder simply detects whether
							// any nested SELECT exists.
							exclusiveResult.Exclusive.Accept(new SubqueryFinder(_ => whereClauseContainsSubquery = true));

							// Checking if the pushdown would introduce an subquery in a where clause that has unions which would produce wrong results
							if (!whereClauseContainsSubquery || !statement.Unions.Any())
                            {
								if (!statementIsOuterJoin)
								{
									remainingWhereExpression = exclusiveResult.Remaining;
								}
								// The outer query and its state are passed along so aliases can be
								// rewritten and the state of moved subqueries can be carried over.
								statement = AddWhereClause(statement, subState, currentStatement, state, exclusiveResult.Exclusive);
							}
						}
					}
				}

				// A new instance recurses into the subquery with its own state. The shared fields
				// of this instance stay tied to the outer statement.
				return new WhereClausePushdown(dataProviderCatalog).Process(statement, subState);
			}
			else
			{
				processingSelect = true;
				currentStatement = statement;
				// Null means there is nothing left to push. The WHERE visit then drops the clause.
				remainingWhereExpression = statement.WhereClause.IsDefined ? statement.WhereClause.Expression : null;

				// Store the currently processed statement, in case we find a matching pattern (compare above)
				try
				{
					return base.Visit(statement);
				}
				finally
				{
					// This is reset even on exceptions, so a later call on this instance starts
					// again at the top-level branch.
					processingSelect = false;
				}
			}
		}

		internal override SwqlExpression Visit(JoinClause joinClause)
		{
			// The join, source and union fields are cleared in finally blocks. This way only the
			// nested SELECT directly under that node sees them.
			currentJoinClause = joinClause;
			try
			{
				return base.Visit(joinClause);
			}
			finally
			{
				currentJoinClause = null;
			}
		}

		internal override SwqlExpression Visit(SourceExpression source)
		{
			currentSourceAlias = source.Alias;
			try
			{
				return base.Visit(source);
			}
			finally
			{
				currentSourceAlias = null;
			}
		}

		internal override SwqlExpression Visit(UnionClause unionClause)
		{
			processingUnion = true;
			try
			{
				return base.Visit(unionClause);
			}
			finally
			{
				processingUnion = false;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns the single provider the query runs on, or null when that is not clear.
		/// </summary>
		private static IDataProvider GetDataProvider(PreProcessorState state)
		{
			switch (state.Providers.Count)
			{
				// With no direct provider, the first non-null provider found by recursing into the
				// subquery states is used.
				case 0:
					// There are no data providers used by this query directly, so
					// let's just return the first provider we find in child queries.
					// Since we know the queries are passthroughs, the provider should
					// be the same for all of them.
					return state.SubQueries.Values
						.Select(GetDataProvider)
						.FirstOrDefault(dataProvider => dataProvider != null);

				case 1:
					return state.Providers[0];

				default:
					// There are multiple providers, so we do not want to attempt pushing
					// down, because we do not know whether the queries are passthroughs
					// and we won't actually know what other providers there are
					return null;
			}
		}

		/// <summary>
		/// Builds a new statement and does not modify the original. The predicate is ANDed onto the
		/// subquery and, recursively, onto every union branch. Each copy has its outer aliases
		/// rewritten for the branch that receives it.
		/// </summary>
		private static SelectStatement AddWhereClause(
			SelectStatement subquery,
			PreProcessorState subqueryState,
			SelectStatement outerQuery,
			PreProcessorState outerQueryState,
			SwqlExpression whereExpression)
		{
			// Rewrite where expression
			var unwrappedExpression = whereExpression.Accept(new SubqueryReferenceUnwrapper(outerQuery, subquery));

			// Add the expersion to the end of the where clause
			var subqueryWhereClause = new WhereClause(MakeAnd(subquery.WhereClause.Expression, unwrappedExpression));

			// Add unwrapped expression to any unions
			var unions = new List<UnionClause>();
			// The recursive call supplies the nested unions of each branch. The branch's own WHERE
			// is rebuilt from its original select.
			foreach (var union in subquery.Unions)
			{
				// Add predicate to the union statement
				var unionSubquery = AddWhereClause(union.Select, subqueryState, outerQuery, outerQueryState, whereExpression);

				// Swap the outer query aliases for the ones in this subquery
				var unwrappedUnionPredicate = whereExpression.Accept(new SubqueryReferenceUnwrapper(outerQuery, union.Select));
				var newUnionWhereClause = new WhereClause(MakeAnd(union.Select.WhereClause.Expression, unwrappedUnionPredicate));

				unions.Add(new UnionClause(
					new SelectStatement(
						union.Select.SelectClause,
						union.Select.FromClause,
						newUnionWhereClause,
						union.Select.GroupBy,
						union.Select.OrderBy,
						unionSubquery.Unions,
						union.Select.Withs,
						union.Select.Return,
						union.Select.Tag,
						union.Select.ResultType),
					union.IsDistinct));
			}

			// Create new statement
			subquery = new SelectStatement(
				subquery.SelectClause,
				subquery.FromClause,
				subqueryWhereClause,
				subquery.GroupBy,
				subquery.OrderBy,
				unions,
				subquery.Withs,
				subquery.Return,
				subquery.Tag,
				subquery.ResultType);

			// Add Extra PreProcessorState referencing outer query state
			whereExpression.Accept(new SubqueryFinder(subSelect => subqueryState.SubQueries[subSelect.Tag] = outerQueryState.SubQueries[subSelect.Tag]));

			// Before returning, state entries for nested SELECTs in the predicate are copied from
			// the outer state, keyed by tag. That lets the subquery's processing look them up.
			return subquery;
		}

		#endregion
		
		#region ISwqlExpressionVisitorOfT<SwqlExpression> Members

		internal override SwqlExpression Visit(WhereClause where)
		{
			// The whole condition has already moved into a subquery, so the outer WHERE is
			// removed.
			if (remainingWhereExpression == null)
			{
				// we just pushed the entire where expression somewhere deeper, so we don't need it any longer 
				return null;
			}

			// Only part of the condition was pushed, so the remainder replaces the original
			// expression.
			if (!ReferenceEquals(remainingWhereExpression, where.Expression))
			{
				// we have a subquery in our where clause, so we'll transform the where clause
				// by removing the subquery from the expression
				return new WhereClause(remainingWhereExpression);
			}

			return base.Visit(where);
		}

		#endregion

		/// <summary>
		/// Combines two conditions with AND, treating null as absent. For example, (null, x) gives
		/// x, (a, b) gives a AND b, and (null, null) gives null.
		/// </summary>
		private static SwqlExpression MakeAnd(SwqlExpression left, SwqlExpression right)
		{
			return (left != null) && (right != null)
				? new BinaryExpression(ExpressionKind.And, left, right, false, TypeInformation.Boolean)
				: left ?? right;
		}
	}
}
