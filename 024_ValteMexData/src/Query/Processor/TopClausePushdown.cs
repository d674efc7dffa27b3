using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query.LogicalQueryPlan;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.Utility;
using ValteMex.Data.Query.Processor.PrePostConditions;
using ValteMex.Logging;
using QualifiedName = ValteMex.Data.SWQL.AST.QualifiedName;

namespace ValteMex.Data.Query.Processor
{
	internal class TopClausePushdown : ParseTreeDuplicator, IPreProcessorStep
	{
		private bool processingSelect;
		private PreProcessorState state;

		private readonly IDataProviderCatalog catalog;

		private SelectStatement currentStatement;

		private string currentSourceAlias;
		private bool pushdownApplied;

		// indicates whether the join relationship (on equality expressions) multiplies rows on outer query 
		private bool expandingJoinsExist;
		// there's an additional grouping set containing only one entity expression that references the replacement subquery column 
		// we need to keep this expression to be translated by the parent query to correctly translate the outer query group by clause
		private EntityExpression subqueryGroupingEntityExpression;

		// holds data used to replace nested subquery Grouping function calls back in the top level ORDER BY clause 
		private Dictionary<FunctionCallExpression, ExpressionReplacementInfo> groupingFunctionReplacements;

		public TopClausePushdown(IDataProviderCatalog catalog)
		{
			this.catalog = catalog;
		}

		public void CheckPreConditions(SelectStatement processedStatement)
		{
			processedStatement.Accept(new AllEntityExpressionsHaveStoragePropertyRefs());
		}

		public void CheckPostConditions(SelectStatement processedStatement)
		{
		}

		private static readonly Log Log = new Log();

		public SelectStatement Process(SelectStatement statement, PreProcessorState preProcessorState)
		{
			ArgumentCheck.NotNull(preProcessorState, "preProcessorState");

			state = preProcessorState;
			return (SelectStatement)statement.Accept(this);
		}

		internal override SwqlExpression Visit(SelectStatement statement)
		{
			if (PassThroughEvaluator.CanExecuteUsingPassThrough(catalog, state, statement, true))
			{
				// do not process statements which will be executed using pass-through
				// those statements must remain unaffected
				return statement;
			}

			// Only the first SelectStatement is the outer query; nested ones are pushdown targets
			// and are then processed recursively with their own state.
			if (processingSelect)
			{
				PreProcessorState subQueryProcessingState = state.SubQueries[statement.Tag];

				// Subqueries outside the FROM sources (no current alias) are never pushdown
				// targets.
				if (currentSourceAlias != null)
				{
					statement = TryToApplyPushdown(statement, subQueryProcessingState);
				}

				// A fresh instance keeps per-statement fields such as pushdownApplied from leaking
				// between nesting levels.
				return new TopClausePushdown(catalog).Process(statement, subQueryProcessingState);
			}

			// Grouping() calls are collected before the rewrite so the outer references can later
			// be swapped for subquery columns.
			CollectGroupingFunctionCalls(statement);

			currentStatement = statement;
			processingSelect = true;

			try
			{
				return base.Visit(statement);
			}
			finally
			{
				processingSelect = false;
			}
		}

		private void CollectGroupingFunctionCalls(SwqlExpression expression)
		{
			FunctionCallVisitor.Find(
				function =>
				{
					if ("Grouping".Equals(function.FunctionName, StringComparison.OrdinalIgnoreCase))
					{
						if (groupingFunctionReplacements == null)
						{
							groupingFunctionReplacements = new Dictionary<FunctionCallExpression, ExpressionReplacementInfo>();
						}

						groupingFunctionReplacements[function] = new ExpressionReplacementInfo();
					}
				},
				expression,
				false);
		}

		internal override SwqlExpression Visit(SourceExpression source)
		{
			// The alias identifies the FROM source a nested select belongs to; it is cleared
			// afterwards so later subqueries outside FROM are not treated as sources.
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

		internal override SwqlExpression Visit(FunctionCallExpression function)
		{
			if (pushdownApplied && groupingFunctionReplacements != null &&
			    groupingFunctionReplacements.TryGetValue(function, out ExpressionReplacementInfo replacement))
			{
				return replacement.Replacement;
			}

			return base.Visit(function);
		}

		internal override SwqlExpression Visit(GroupingSet groupingSet)
		{
			// An empty grouping set (grand total) is dropped from the outer query, because the
			// subquery now produces those rows; non-empty sets gain the subquery's Grouping()
			// column so detail and total rows stay separate.
			if (!pushdownApplied || subqueryGroupingEntityExpression == null) return base.Visit(groupingSet);

			if (groupingSet.Expressions.Count <= 0) return null;
			return new GroupingSet(groupingSet.Expressions.Concat(new[] { subqueryGroupingEntityExpression }));
		}

		internal override SwqlExpression Visit(TopExpression topExpression)
		{
			// TOP stays on the outer query when joins can multiply rows, or when the source is not
			// a single non-union subquery, since row count could then still grow after the
			// subquery.
			if (!pushdownApplied || !ContainsSingleSource() || expandingJoinsExist) return base.Visit(topExpression);

			// remove TOP from outer query, it's already applied on the subquery
			return null;
		}

		internal override SwqlExpression Visit(OrderByClause orderBy)
		{
			// With joins present, the order from the subquery is not guaranteed to survive, so the
			// outer ORDER BY is kept.
			if (!pushdownApplied || !ContainsSingleSource() || currentStatement.FromClause.Joins.Count != 0) return base.Visit(orderBy);

			// remove order by from outer query, we're selecting only TOP rows, in that order
			return null;
		}

		private bool ContainsSingleSource()
		{
			return currentStatement.FromClause.Sources.Count == 1 && !currentStatement.FromClause.Sources.Select(n => n.Expression).OfType<ISelectStatement>().Any(n => n.Unions.Any());
		}

		private SelectStatement TryToApplyPushdown(SelectStatement statement, PreProcessorState subQueryProcessingState)
		{
			if (!currentStatement.SelectClause.TopDefined)
			{
				Log.Trace("Outer query doesn't contain a TOP clause, nothing to push down.");
				return statement;
			}

			if (statement.SelectClause.TopDefined)
			{
				Log.Trace("Subquery already contains a TOP clause, cannot push down.");
				return statement;
			}

			// Outer filtering after TOP on the subquery could leave fewer rows than requested.
			if (currentStatement.WhereClause.IsDefined)
			{
				Log.Trace("Outer query contains a WHERE clause preventing the TOP clause from pushing down.");
				return statement;
			}

			// Only the first FROM source may receive the pushdown; rows of other sources are not
			// limited by it.
			if (currentStatement.FromClause.Sources.Count > 1 || !currentStatement.FromClause.Sources[0].Alias.Equals(currentSourceAlias, StringComparison.OrdinalIgnoreCase))
			{
				Log.Trace("Cannot push down the TOP clause to a joined subquery.");
				return statement;
			}

			// we have to preserve some GROUP BY columns in the subquery, but only when there's more than one grouping sets defined 
			bool keepEntityExpressionsFromSubquery = currentStatement.GroupBy.IsDefined && currentStatement.GroupBy.GroupingSets.Count > 1;

			// all properties related by an equals sign within the ON fragment (expressing a property relationship)
			var propertyEqualityGroups = new Dictionary<PropertyRef, List<EntityExpression>>();

			foreach (var join in currentStatement.FromClause.Joins)
			{
				bool alwaysMatchingJoin = true;
				string joinSourceAlias = join.Source.Alias;

				CollectEqualityPropertyPairs(
					join.OnFragment,
					(lhs, rhs) =>
					{
						// Orient the pair so rhs is the joined source's property and lhs the other
						// side, which keeps cardinality lookup direction consistent.
						if (string.Equals(lhs.Entity, joinSourceAlias))
						{
							var tmpRef = lhs;
							lhs = rhs;
							rhs = tmpRef;
						}

						bool expandingJoin = false;
						bool alwaysMatchingRule = true;
						foreach (Cardinality cardinality in StorageWeightResolver.Instance.FindTargetStorageCardinality(lhs.PropertyRef, rhs.PropertyRef)
							.DefaultIfEmpty(Cardinality.ZeroToMany)) // in case that there are none big weight properties related, a join allows to have at least a single match
						{
							expandingJoin |= !cardinality.AtMostOne();
							// A relationship counts as expanding if any cardinality may exceed
							// one, and as always matching only if every cardinality guarantees at
							// least one row; both feed the TOP and INNER JOIN checks below.
							alwaysMatchingRule &= cardinality.AtLeastOne();
						}

						expandingJoinsExist |= expandingJoin;
						alwaysMatchingJoin &= alwaysMatchingRule;

						if (alwaysMatchingRule)
						{
							// Both sides join one shared group, so chained equalities (a = b, b =
							// c) end up in a single list reachable from every member's
							// PropertyRef.
							if (!propertyEqualityGroups.TryGetValue(lhs.PropertyRef, out List<EntityExpression> group)
							    && !propertyEqualityGroups.TryGetValue(rhs.PropertyRef, out group))
							{
								group = new List<EntityExpression>();
							}

							group.Add(lhs);
							group.Add(rhs);
							propertyEqualityGroups[lhs.PropertyRef] = group;
							propertyEqualityGroups[rhs.PropertyRef] = group;
						}
					});

				// in the case of INNER JOIN, there has to be at least on record on the joined side for each record on the subquery, otherwise TOP must be applied after join
				if (join.Type == JoinType.Inner && !alwaysMatchingJoin)
				{
					Log.TraceFormat("No relationship found which cardinality data eliminates INNER JOIN ({0}) reduction effect, cannot push down the TOP clause.",
						joinSourceAlias);
					return statement;
				}
			}

			var entityRefsInTheSubquery = GetStorageEntityRefsRecursive(subQueryProcessingState).ToList();
			var propertyEqualityMap = new Dictionary<PropertyRef, EntityExpression>(SymbolicPropertyRefComparer.Instance);
			// Maps each outer property equated to a subquery property onto that subquery
			// expression, so outer GROUP BY references to joined columns can be rewritten into
			// subquery terms.
			foreach (var propertyEqualityGroup in propertyEqualityGroups.Where(g => entityRefsInTheSubquery.Contains(g.Key.Parent)))
			{
				var subqueryReferredPropertyExpression =
					propertyEqualityGroup.Value.Find((e) => entityRefsInTheSubquery.Contains(e.PropertyRef.Parent));

				foreach (var otherEqEntityExpression in propertyEqualityGroup.Value.Where(entityExpression =>
					         !entityRefsInTheSubquery.Contains(entityExpression.PropertyRef.Parent)))
				{
					propertyEqualityMap[otherEqEntityExpression.PropertyRef] = subqueryReferredPropertyExpression;
				}
			}

			// A percentage is relative to the row count, which changes with expanding joins or
			// unions, so it cannot be applied earlier.
			if (currentStatement.SelectClause.Top.IsPercentage)
			{
				if (expandingJoinsExist || currentStatement.Unions.Any() || statement.Unions.Any())
				{
					Log.Trace("Cannot push down the TOP PERCENT clause in a query with expanding joins or UNIONs in outer or inner query.");
					return statement;
				}
			}

			IEnumerable<ColumnExpression> selectColumns = statement.SelectClause.Columns;
			GroupByClause groupBy = statement.GroupBy;
			var subqueryReferenceUnwrapper = new SubqueryReferenceUnwrapper(currentStatement, statement);

			ColumnExpression subqueryGroupingColumn = null;

			// HAVING filters groups after aggregation, so limiting rows before it would change
			// results.
			if (currentStatement.GroupBy.IsDefined)
			{
				if (currentStatement.GroupBy.Having != null && currentStatement.GroupBy.Having.IsDefined)
				{
					Log.Trace("HAVING clause prevent the TOP clause from pushing down.");
					return statement;
				}

				if (!statement.GroupBy.IsDefined || statement.GroupBy.GroupingSets.Count > 1)
				{
					Log.Trace("Outer query groups data but subquery doesn't, or the subquery groups by more grouping sets, cannot push down.");
					return statement;
				}

				var outerQueryGroupByClause = currentStatement.GroupBy;

				// With a single grouping set, outer references to joined columns can be swapped
				// for their subquery equivalents; with several sets the original entity
				// expressions are kept.
				if (!keepEntityExpressionsFromSubquery)
				{
					outerQueryGroupByClause = (GroupByClause)outerQueryGroupByClause.Accept(
						new EntityReferenceReplacer(e =>
							propertyEqualityMap.TryGetValue(e.PropertyRef, out EntityExpression replacement) ? replacement : e));
				}

				SwqlExpression[][] outerQueryGroupingSets = outerQueryGroupByClause.GroupingSets.Select(gs => (from SwqlExpression e in gs.Expressions
					select e.Accept(subqueryReferenceUnwrapper)).ToArray()).ToArray();

				// Grouping by an aggregate computed in the subquery cannot be moved below that
				// aggregation.
				if (outerQueryGroupingSets.SelectMany(expressions => expressions).Any(AggregateExpressionFinder.ContainsAggregates))
				{
					Log.Trace("Outer query groups by a column containing an aggregate in a subquery, cannot push down.");
					return statement;
				}

				HavingExpression outerQueryHaving = (HavingExpression)outerQueryGroupByClause.Having.Accept(subqueryReferenceUnwrapper);

				var outerQueryGroupByReversed = new GroupByClause(
					outerQueryGroupingSets.Select(expressions => new GroupingSet(expressions)),
					outerQueryHaving);

				IEnumerable<string> subqueryGroupByExpressions = CollectGroupByExpressionFootprints(statement.GroupBy);
				IEnumerable<string> outerQueryGroupByExpressions = CollectGroupByExpressionFootprints(outerQueryGroupByReversed);

				// Expressions are compared by their text, case-insensitively; any subquery
				// grouping expression absent from the outer GROUP BY means the subquery is
				// finer-grained, and a TOP on it would cut groups differently.
				if (subqueryGroupByExpressions.Except(outerQueryGroupByExpressions, StringComparer.OrdinalIgnoreCase).Any())
				{
					Log.Trace("Subquery groups data at finer granularity or different way than an outer query, cannot push down.");
					return statement;
				}

				if (keepEntityExpressionsFromSubquery)
				{
					var subqueryReferredProperties = new HashSet<PropertyRef>(
						entityRefsInTheSubquery.SelectMany(
								subqueryEntityRef => subqueryEntityRef.IsStorage
									? subqueryEntityRef.Columns
									: subqueryEntityRef.PropertyRefs.Values.Concat(subqueryEntityRef.ComputedPropertyRefs.Values),
								(ignored, propertyRef) => propertyRef)
							.Concat(
								propertyEqualityGroups
									.Where(kv => entityRefsInTheSubquery.Contains(kv.Key.Parent))
									.SelectMany(kv => kv.Value,
										(ignored, entityExpression) => entityExpression.PropertyRef)
							)
					);

					var outerQueryPropertiesReferredInGroupBy = PropertyRefFinder.FindPropertyRefs(outerQueryGroupByReversed);
					// Every grouped property must come from the subquery or from a property
					// equated to one, otherwise the subquery cannot form the groups.
					if (!outerQueryPropertiesReferredInGroupBy.TrueForAll(subqueryReferredProperties.Contains))
					{
						Log.Trace("Outer query also groups by columns from other sources than the considered subquery, cannot push down.");
						return statement;
					}

					// Exactly two grouping sets are accepted: one with expressions and one empty
					// (a grand total). Anything else cannot be reproduced by the single extra
					// Grouping() column.
					if (outerQueryGroupByReversed.GroupingSets.Count != 2 ||
					    (outerQueryGroupByReversed.GroupingSets.All(gs => gs.Expressions.Count > 0) ||
					     outerQueryGroupByReversed.GroupingSets.All(gs => gs.Expressions.Count == 0)))
					{
						Log.Trace("Outer query contains partial grouping sets or more equivalent grouping sets, cannot push down.");
						return statement;
					}

					// add an aliased grouping set with only a Grouping() function call for the inner query results
					// this aliased column of the inner query will allow outer query to store additional GROUP BY entity expressions
					var subqueryGroupedPropertyAlias = subQueryProcessingState.MakeColumnAlias();

					// create a new computed expression to calculate the Grouping() result on the subquery
					var subqueryGroupingComputedRef = new ComputedPropertyRef(subqueryGroupedPropertyAlias)
					{
						Parent = subQueryProcessingState.RootEntity,
						ConceptualPropertyType = TypeInformation.Int32,
						OutputName = subqueryGroupedPropertyAlias
					};

					var subqueryGroupingFunction =
						new FunctionCallExpression("Grouping",
							statement.GroupBy.GroupingSets[0].Expressions,
							default(TypeInformation));

					var subqueryGroupedProperty =
						new StoragePropertyRefWrapper(subqueryGroupingComputedRef, subqueryGroupedPropertyAlias) { Alias = subqueryGroupedPropertyAlias };

					// create a column of the inner query which will store result of the Grouping() function
					subqueryGroupingColumn = new ColumnExpression(
						subqueryGroupingFunction,
						subqueryGroupedPropertyAlias,
						subqueryGroupedProperty,
						null,
						subqueryGroupingComputedRef.ConceptualPropertyType,
						null);
					selectColumns = selectColumns.Concat(new[] { subqueryGroupingColumn });

					// change the subquery GROUP BY clause to include this special grouping set
					groupBy = new GroupByClause(statement.GroupBy.GroupingSets.Concat(new[] { new GroupingSet() }), statement.GroupBy.Having);

					// store the special column reference to add it to the outer GROUP BY clause after the subquery processing
					subqueryGroupingEntityExpression = new EntityExpression(
						new QualifiedName(currentSourceAlias),
						subqueryGroupedPropertyAlias,
						subqueryGroupingComputedRef.ConceptualPropertyType,
						null,
						subqueryGroupedProperty,
						null);
				}
			}
			else if (currentStatement.SelectClause.AggregateDefined)
			{
				Log.Trace("Outer query contains grand total aggregates (with no GROUP BY clause), cannot push down.");
				return statement;
			}

			OrderByClause orderBy = null;

			if (currentStatement.OrderBy.IsDefined)
			{
				var orderByStripper = new OrderByAggregateStripper(currentStatement);
				var sortedExpression = currentStatement.OrderBy.Accept(orderByStripper);
				// A sort key combining several aggregates, e.g. SUM(a) + SUM(b), cannot be reduced
				// to one subquery expression.
				if (orderByStripper.MultiAggregateSortColumn)
				{
					Log.Trace("ORDER BY expressions with more aggregate functions doesn't allow the pushdown.");

					// cannot push down outer query TOP clause with ORDER BY predicate consisting of more aggregates, e.g. SUM(a) + SUM(b)
					return statement;
				}

				// we don't expect any other then entity expressions or aggregates in ORDER BY
				// to ensure the efficiency of the query, only a sub-tree of the expression could be moved to subquery 
				sortedExpression = sortedExpression.Accept(subqueryReferenceUnwrapper);

				// outer query's ORDER BY may refer to columns from other sources and that would cause the push down fail
				var entityRefsInSubquery = EntityRefFinder.FindEntityRefs(sortedExpression);
				// Sorting by columns of other sources cannot be evaluated inside the subquery.
				if (entityRefsInSubquery.Except(entityRefsInTheSubquery).Any())
				{
					Log.Trace("Outer query ORDER BY refers to columns from other sources than the considered subquery, cannot push down.");
					return statement;
				}

				orderBy = (OrderByClause)sortedExpression;
			}

			if (groupingFunctionReplacements != null)
			{
				// for each nested Grouping() function in the outer query, redirect the value calculation to the SELECT clause of the inner query
				// we also need to redefine those outer query functions to refer to their values calculated in the inner query
				foreach (var pair in groupingFunctionReplacements)
				{
					var subqueryFunction = pair.Key.Accept(subqueryReferenceUnwrapper);

					// if ORDER BY or other trees refers to the same grouping() function reference, the same column is reused to store the result of it
					ColumnExpression column;
					// A Grouping() call identical to the one already added for the grouping set
					// reuses that column instead of adding a duplicate.
					if (subqueryGroupingColumn?.Expression.Equals(subqueryFunction) == true)
					{
						column = subqueryGroupingColumn;
					}
					else
					{
						var subqueryPropertyAlias = subQueryProcessingState.MakeColumnAlias();
						var subqueryComputedRef = new ComputedPropertyRef(subqueryPropertyAlias)
						{
							Parent = subQueryProcessingState.RootEntity,
							ConceptualPropertyType = TypeInformation.Int32,
							OutputName = subqueryPropertyAlias
						};
						var subqueryProperty =
							new StoragePropertyRefWrapper(subqueryComputedRef, subqueryPropertyAlias) { Alias = subqueryPropertyAlias };

						column = new ColumnExpression(
							subqueryFunction,
							subqueryPropertyAlias,
							subqueryProperty,
							null,
							subqueryComputedRef.ConceptualPropertyType,
							null);

						selectColumns = selectColumns.Concat(new[] { column });
					}

					// Visit(FunctionCallExpression) substitutes this reference for the original
					// call once the pushdown is marked applied.
					pair.Value.Replacement = new EntityExpression(
						new QualifiedName(currentSourceAlias),
						column.Alias,
						column.ResultType,
						null,
						column.PropertyRef,
						null
					);
				}
			}

			/* 
			 UNION and UNION ALL select statements must be processed separately, they don't share FROM part of the query
			 for this reason, we don't have to worry about expanding joins - DataTable extraction and Apply changes is performed in scope of each UNION
			 */
			IEnumerable<UnionClause> unionClauses = statement.Unions;
			if (statement.Unions.Any())
			{
				var newUnionClauses = new List<UnionClause>(statement.Unions.Count);

				// add the same TOP clause and ORDER BY clause to all subqueries
				foreach (var union in statement.Unions)
				{
					// Reset before each union branch so the flag reports only that branch; if any
					// branch rejects the pushdown, the whole statement is returned unchanged.
					pushdownApplied = false;

					var subQueryProcessingStateForUnion = subQueryProcessingState.SubQueries[union.Select.Tag];
					var subQueryTop = TryToApplyPushdown(union.Select, subQueryProcessingStateForUnion);
					if (!pushdownApplied)
					{
						return statement;
					}

					newUnionClauses.Add(new UnionClause(subQueryTop));
				}

				unionClauses = newUnionClauses;
			}

			// Set only after every check and every union branch succeeded; TOP, ORDER BY,
			// grouping-set and Grouping() rewrites on the outer query all depend on it.
			pushdownApplied = true;

			// create a new top statement with a TOP top clause over a processed subquery,
			return new SelectStatement(
				new SelectClause(currentStatement.SelectClause.Top, statement.SelectClause.Distinct || currentStatement.SelectClause.Distinct, selectColumns),
				statement.FromClause,
				statement.WhereClause,
				groupBy,
				orderBy,
				unionClauses,
				statement.Withs,
				statement.Return,
				statement.Tag,
				statement.ResultType
			);
		}

		private static IEnumerable<EntityRef> GetStorageEntityRefsRecursive(PreProcessorState state)
		{
			// Includes the sources, storage entities and, recursively, all nested subquery
			// entities, so references anywhere below the subquery count as belonging to it.
			return state.Sources.Concat(state.Storage.Values.Select(s => s.StorageEntityRef))
				.Concat(state.SubQueries.Values.SelectMany(GetStorageEntityRefsRecursive));
		}

		private static IEnumerable<string> CollectGroupByExpressionFootprints(IGroupByClause groupByClause)
		{
			return groupByClause.GroupingSets.SelectMany(groupingSet => groupingSet.Expressions,
				(groupingSet, expression) => expression.ToString());
		}

		private static void CollectEqualityPropertyPairs(SwqlExpression expression, Action<EntityExpression, EntityExpression> collector)
		{
			if (expression is BinaryExpression binaryExpression)
			{
				switch (binaryExpression.ExpressionKind)
				{
					case ExpressionKind.And:
						CollectEqualityPropertyPairs(binaryExpression.Left, collector);
						CollectEqualityPropertyPairs(binaryExpression.Right, collector);
						break;
					case ExpressionKind.Equal:
						if (binaryExpression.Left is EntityExpression left && binaryExpression.Right is EntityExpression right)
						{
							collector(left, right);
						}

						break;
					default:
						break; // all other expression kinds can't define relationship
				}
			}
		}

		private class EntityReferenceReplacer : ParseTreeDuplicator
		{
			private readonly Func<EntityExpression, SwqlExpression> replacement;

			public EntityReferenceReplacer(Func<EntityExpression, SwqlExpression> replacement)
			{
				this.replacement = replacement;
			}

			internal override SwqlExpression Visit(EntityExpression entityExpression)
			{
				// A null from the replacement function falls back to a plain copy of the
				// expression.
				return replacement(entityExpression) ?? base.Visit(entityExpression);
			}
		}

		private class SubqueryReferenceUnwrapper : ParseTreeDuplicator
		{
			private static readonly ParseTreeDuplicator Duplicator = new ParseTreeDuplicator();

			private readonly SelectStatement statement;
			private readonly SelectStatement targetStatement;

			public SubqueryReferenceUnwrapper(SelectStatement statement, SelectStatement targetStatement)
			{
				this.statement = statement;
				this.targetStatement = targetStatement;
			}

			internal override SwqlExpression Visit(EntityExpression entityExpression)
			{
				return TranslateReference(entityExpression.QualifiedEntity.FullName, entityExpression.Member) ?? base.Visit(entityExpression);
			}

			internal override SwqlExpression Visit(OrderByColumn sortColumn)
			{
				if (!(sortColumn.Expression is EntityExpression entityExpression))
				{
					return base.Visit(sortColumn);
				}

				// Sort columns are rewritten to reference the subquery column alias rather than
				// copying its expression.
				var column = FindColumnInSubquery(entityExpression.QualifiedEntity.FullName, entityExpression.Member);
				if (column == null)
				{
					return base.Visit(sortColumn);
				}

				// the expression is translated to column reference
				// the column will be replaced with a expression pulled back from the inner query
				var qn = new QualifiedName(column.Alias);
				var storageRef = column.PropertyRef;

				return
					new OrderByColumn(
						new EntityExpression(qn, null, column.ResultType, null, storageRef, null),
						sortColumn.SortDirection);
			}

			private SwqlExpression TranslateReference(string entity, string member)
			{
				var column = FindColumnInSubquery(entity, member);
				return column?.Expression.Accept(Duplicator);
			}

			private ColumnExpression FindColumnInSubquery(string entity, string member)
			{
				int index = -1;

				if (!string.IsNullOrEmpty(entity))
				{
					// cannot resolve columns which are not in scope of the subquery (FROM clause)
					if (!(statement.FromClause.GetSourceForAlias(entity)?.Expression is SelectStatement def))
					{
						return null;
					}

					if (!FindSubQuery(def, targetStatement))
					{
						return null;
					}

					// Member position in the referenced subquery's select list; the target
					// statement's column at the same index is used, relying on union branches
					// sharing column order.
					index = def.SelectClause.IndexOf(member);
				}
				else
				{
					// look for the referred column in subquery columns select list, it's either a select entity expression (without qualifier) or an alias
					if (statement.SelectClause.GetItemWithAlias(member, out var column))
					{
						// pull the entity expression off of the subquery
						return column;
					}
				}

				if (index != -1)
				{
					return targetStatement.SelectClause.Columns[index];
				}

				// Fallback by alias in the target statement; yields null when the member is not
				// found.
				targetStatement.SelectClause.GetItemWithAlias(member, out var targetColumn);
				return targetColumn;
			}

			private static bool FindSubQuery(SelectStatement source, SelectStatement target)
			{
				// the normal flow of the preorder-traversal preserves the order of definition
				// e.g. unions are visited in the query definition order
				// this means that it's possible that the subquery is not big in combined unions
				if (ReferenceEquals(source, target))
				{
					return true;
				}

				// search in unions
				return source.Unions.Any(n => FindSubQuery(n.Select, target));
			}
		}

		class OrderByAggregateStripper : ParseTreeDuplicator
		{
			private readonly List<SwqlExpression> expressions = new List<SwqlExpression>();
			private readonly SelectStatement statement;


			internal OrderByAggregateStripper(SelectStatement statement)
			{
				this.statement = statement;
			}

			public bool MultiAggregateSortColumn { get; private set; }

			internal override SwqlExpression Visit(OrderByColumn sortColumn)
			{
				if (MultiAggregateSortColumn)
				{
					return sortColumn;
				}

				var sortedExpression = sortColumn.Expression.Accept(this);
				// Each sort column is reduced to its single aggregate's argument, e.g. ORDER BY
				// SUM(x) becomes ORDER BY x; zero aggregates keep the expression and two or more
				// abort the pushdown.
				switch (expressions.Count)
				{
					case 0: // no aggregations
						if (ReferenceEquals(sortedExpression, sortColumn.Expression))
						{
							// no aggregations found, return the same node
							return sortColumn;
						}

						return new OrderByColumn(sortedExpression, sortColumn.SortDirection);
					case 1: // single aggregation
						sortedExpression = expressions[0];
						expressions.Clear();
						return new OrderByColumn(sortedExpression, sortColumn.SortDirection);
					default: // multiple aggregations
						expressions.Clear();
						MultiAggregateSortColumn = true;
						return null;
				}
			}

			internal override SwqlExpression Visit(AggregateExpression aggregateExpression)
			{
				// Only the argument is recorded, so the subquery sorts by the raw value being
				// aggregated.
				expressions.Add(aggregateExpression.Arguments);
				return aggregateExpression;
			}

			internal override SwqlExpression Visit(EntityExpression entityExpression)
			{
				// An unqualified name matching an outer select alias is resolved to that column's
				// expression so aggregates behind aliases are found.
				if (string.IsNullOrEmpty(entityExpression.Entity) &&
				    statement.SelectClause.GetItemWithAlias(entityExpression.Member, out var column))
				{
					return column.Expression.Accept(this);
				}

				return entityExpression;
			}
		}

		private class ExpressionReplacementInfo
		{
			public SwqlExpression Replacement { get; set; }
		}
	}
}
