/*
 * Rewrites SWQL select statements so that an equality or inequality between two Uri properties
 * becomes comparisons of the entities' key properties, or a constant comparison. As a
 * pre-processor step, Process runs this class as a tree duplicator over the statement. If anything
 * changed, Process duplicates the result again without state and flags the shared state to
 * restart. Subqueries are rewritten by nested optimizer instances, and FROM is visited last so
 * that the nested instances receive the key columns that other clauses recorded for them in
 * subqueryColumnsToInject. ValueExpressionFinder separately walks a condition and hands each
 * compared operand to a callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;
using ValueType = ValteMex.Data.SWQL.ValueType;
using QualifiedName = ValteMex.Data.SWQL.AST.QualifiedName;

namespace ValteMex.Data.Query.Processor
{
	/// <summary>
	/// Works as a duplicator: each Visit returns the same instance when nothing below it changed,
	/// and callers use ReferenceEquals on the result to decide whether to rebuild.
	/// </summary>
	internal class UriToUriComparisonOptimizer : ParseTreeDuplicator, IPreProcessorStep
	{
		/// <summary>
		/// Set by Process for the top-level instance and by the private constructor for nested
		/// subquery instances.
		/// </summary>
		private PreProcessorState state;
		/// <summary>
		/// Key columns this instance must append to its SELECT clause; null for the top-level
		/// instance, non-null only when a parent query needs columns from this subquery.
		/// </summary>
		private readonly List<InjectedColumnInfo> columnsToInject;
		/// <summary>
		/// Columns that references in this query need from each subquery source, filled by
		/// CreateEntityExpression and handed to the nested instance when that source is visited.
		/// </summary>
		private readonly Dictionary<SubqueryEntityRef, List<InjectedColumnInfo>> subqueryColumnsToInject = new Dictionary<SubqueryEntityRef, List<InjectedColumnInfo>>();
		/// <summary>
		/// Key expressions created outside FROM, WHERE and grouping sets in an aggregated or
		/// grouped query, keyed by the Uri property they replaced, to be appended to matching
		/// grouping sets.
		/// </summary>
		private readonly Dictionary<PropertyRef, List<EntityExpression>> additionalGroupByExpressions = new Dictionary<PropertyRef, List<EntityExpression>>();

		private SelectStatement currentStatement;
		private SourceExpression currentSource;
		/// <summary>
		/// True while visiting FROM, WHERE or GROUP BY grouping sets, where new key references need
		/// no extra grouping.
		/// </summary>
		private bool preGroupByClause;
		/// <summary>
		/// Once set, later subqueries are returned untouched and the enclosing statement is
		/// returned unchanged.
		/// </summary>
		private bool failedUriInspection;

		public UriToUriComparisonOptimizer()
		{
		}

		/// <summary>
		/// Used only for subqueries, with that subquery's own state and the columns its parent
		/// asked for.
		/// </summary>
		private UriToUriComparisonOptimizer(PreProcessorState state, List<InjectedColumnInfo> columnsToInject)
		{
			if (state == null)
				throw new ArgumentNullException("state");

			this.state = state;
			this.columnsToInject = columnsToInject;
		}

		public void CheckPreConditions(SelectStatement processedStatement)
		{
		}

		/// <summary>
		/// An unchanged statement is returned as the same instance and leaves Restart untouched.
		/// </summary>
		public SelectStatement Process(SelectStatement statement, PreProcessorState preProcessorState)
		{
			if (statement == null)
				throw new ArgumentNullException("statement");
			if (preProcessorState == null)
				throw new ArgumentNullException("preProcessorState");

			state = preProcessorState;
			var rewrittenStatement = (SelectStatement) statement.Accept(this);
			if (ReferenceEquals(rewrittenStatement, statement))
				return statement;

			var resolver = new ParseTreeDuplicatorNoState();
			rewrittenStatement = rewrittenStatement.Accept(resolver) as SelectStatement;
			state.Restart = true;
			return rewrittenStatement;
		}

		public void CheckPostConditions(SelectStatement processedStatement)
		{
		}

		protected override IEnumerable<StatementPiece> GetProcessingOrder()
		{
			foreach (var piece in base.GetProcessingOrder())
			{
				// FROM is held back so that subquery sources are rewritten after every other
				// clause has registered the columns it needs from them.
				if (piece != StatementPiece.From)
					yield return piece;
			}

			//the from statement must always be visited last
			//because GROUP BY and JOIN expressions are visited within and not in order
			yield return StatementPiece.From;
		}

		/// <summary>
		/// currentSource lets the nested SelectStatement visit find which subquery source it
		/// belongs to and look up its injected columns.
		/// </summary>
		internal override SwqlExpression Visit(SourceExpression source)
		{
			currentSource = source;
			try
			{
				return base.Visit(source);
			}
			finally
			{
				currentSource = null;
			}
		}

		internal override SwqlExpression Visit(FromClause from)
		{
			var wasPreGroup = preGroupByClause;
			preGroupByClause = true;

			try
			{
				var joinsModified = false;
				var rewrittenJoins = new JoinClause[from.Joins.Count];
				// Joins are visited from last to first, and each join's ON fragment is visited
				// before its source, so references to a subquery source are registered before that
				// source is rewritten.
				for (var i = from.Joins.Count - 1; i >= 0; i--)
				{
					var join = from.Joins[i];
					var rewritten = join.Accept(this) as JoinClause;
					rewrittenJoins[i] = rewritten;
					joinsModified |= !ReferenceEquals(join, rewritten);
				}
				var rewrittenSources = new List<SourceExpression>();
				foreach (var source in from.Sources)
				{
					var rewritten = source.Accept(this) as SourceExpression;
					rewrittenSources.Add(rewritten);
					joinsModified |= !ReferenceEquals(source, rewritten);
				}
				return joinsModified ? new FromClause(rewrittenSources, rewrittenJoins) : from;
			}
			finally
			{
				preGroupByClause = wasPreGroup;
			}
		}

		internal override SwqlExpression Visit(JoinClause joinClause)
		{
			// ON is visited first so that key columns it needs from this join's subquery source
			// are recorded before the source itself is visited.
			var rewrittenExpression = joinClause.OnFragment.Accept(this);
			var rewrittenSource = joinClause.Source.Accept(this) as SourceExpression;
			// The join is rebuilt when either its source or its ON fragment has changed.
			var onChanged = !ReferenceEquals(joinClause.OnFragment, rewrittenExpression);
			var onlyOnChanged = !ReferenceEquals(joinClause.Source, rewrittenSource) && ReferenceEquals(joinClause.OnFragment, rewrittenExpression);
			if (onChanged || onlyOnChanged)
				return new JoinClause(rewrittenSource, joinClause.Type, rewrittenExpression, joinClause.Tag);

			return joinClause;
		}

		internal override SwqlExpression Visit(WhereClause where)
		{
			var wasPreGroup = preGroupByClause;
			preGroupByClause = true;
			try
			{
				return base.Visit(where);
			}
			finally
			{
				preGroupByClause = wasPreGroup;
			}
		}

		internal override SwqlExpression Visit(SelectStatement statement)
		{
			if (failedUriInspection)
				return statement;

			//NOTE: artificial duplicators are created for sub queries
			//in order to properly resolve the process state correctly
			if (currentStatement != null)
			{
				// A SelectStatement reached while another is current is a subquery, so it is
				// handed to a new instance with that subquery's state.
				var subqueryState = state.SubQueries[statement.Tag];
				List<InjectedColumnInfo> currentInjectedColumns;
				// Columns are looked up only when the subquery is reached through a source;
				// otherwise the nested instance injects nothing.
				if (currentSource == null || !subqueryColumnsToInject.TryGetValue((SubqueryEntityRef)currentSource.EntityRef, out currentInjectedColumns))
					currentInjectedColumns = null;

				var subQueryDuplicator = new UriToUriComparisonOptimizer(subqueryState, currentInjectedColumns);
				var rewrittenSubquery = statement.Accept(subQueryDuplicator);
				// An unchanged subquery that was asked to inject columns cannot supply them, for
				// example because it has unions, so the whole rewrite is abandoned.
				if (ReferenceEquals(rewrittenSubquery, statement) && subQueryDuplicator.columnsToInject != null)
				{
					//force the statement to either remain the same or fail when the uri columns are injected
					failedUriInspection = true;
				}
				return rewrittenSubquery;
			}

			currentStatement = statement;
			try
			{
				//don't optimize queries with unions - it's too complicated
				if (statement.Unions.Any() && columnsToInject != null)
					return statement;

				var rewrittenStatement = (SelectStatement) base.Visit(statement);
				if (failedUriInspection)
				{
					//force the statement to either remain the same or fail when the uri columns are injected
					return statement;
				}
				return rewrittenStatement;
			}
			finally
			{
				currentStatement = null;
			}
		}

		internal override SwqlExpression Visit(SelectClause select)
		{
			// Injected columns are appended after the rewritten user columns, each as a key
			// property under the alias of the Uri property's parent and named by its alias.
			var rewrittenSelect = (SelectClause) base.Visit(select);
			if (columnsToInject != null)
			{
				var newColumns = columnsToInject.Select(injectedColumnInfo => new ColumnExpression(CreateEntityExpression(injectedColumnInfo.UriPropertyRef, injectedColumnInfo.Property), injectedColumnInfo.Alias));

				//inject the appropriate columns
				rewrittenSelect = new SelectClause(rewrittenSelect.Top, rewrittenSelect.Distinct, rewrittenSelect.Columns.Concat(newColumns));
			}
			return rewrittenSelect;
		}

		internal override SwqlExpression Visit(GroupByClause groupByClause)
		{
			var modified = false;
			// HAVING is visited before preGroupByClause is set, so key references created in it
			// are recorded for grouping.
			var rewrittenHaving = groupByClause.Having.Accept(this) as HavingExpression;
			modified |= !ReferenceEquals(groupByClause.Having, rewrittenHaving);

			var newGroupingSets = new List<GroupingSet>(groupByClause.GroupingSets.Count);
			var wasPreGroup = preGroupByClause;
			preGroupByClause = true;

			try
			{
				foreach (var groupingSet in groupByClause.GroupingSets)
				{
					var newGroupingSet = groupingSet.Accept(this) as GroupingSet;
					if (newGroupingSet != null)
					{
						//the non-bubbled groups need to be available
						var groupedProperties = newGroupingSet.Expressions.SelectMany(PropertyRefFinder.FindPropertyRefs).Distinct().ToList();
						foreach (var groupedProperty in groupedProperties)
						{
							List<EntityExpression> expressions;
							if (!additionalGroupByExpressions.TryGetValue(groupedProperty, out expressions))
								continue;

							// Only expressions not already contained in the set are appended, so
							// one key expression is not grouped twice in the same set.
							var require = expressions.Where(expr => !newGroupingSet.Expressions.Contains(expr)).ToList();
							if (require.Count > 0)
								newGroupingSet = new GroupingSet(newGroupingSet.Expressions.Concat(require));
						}

						newGroupingSets.Add(newGroupingSet);
					}
					modified |= !ReferenceEquals(groupingSet, newGroupingSet);
				}
			}
			finally
			{
				preGroupByClause = wasPreGroup;
			}

			return modified ? new GroupByClause(newGroupingSets, rewrittenHaving) : groupByClause;
		}

		internal override SwqlExpression Visit(BinaryExpression binary)
		{
			// Only comparisons where both sides are Uri properties of applicable entity types are
			// rewritten; everything else goes through the base duplicator.
			if (binary.ExpressionKind == ExpressionKind.Equal || binary.ExpressionKind == ExpressionKind.NotEqual)
			{
				var lhsProperty = binary.Left as EntityExpression;
				if (lhsProperty?.PropertyRef != null && IsUriProperty(lhsProperty.PropertyRef) && IsEntityTypeApplicable(lhsProperty.PropertyRef.Parent))
				{
					var rhsProperty = binary.Right as EntityExpression;
					if (rhsProperty?.PropertyRef != null && IsUriProperty(rhsProperty.PropertyRef) && IsEntityTypeApplicable(rhsProperty.PropertyRef.Parent))
					{
						// Different entity types cannot share a Uri, so the comparison becomes 0 =
						// 1 (false) for Equal or 0 <> 1 (true) for NotEqual.
						if (lhsProperty.PropertyRef.Parent.Entity != rhsProperty.PropertyRef.Parent.Entity)
						{
							//one expression is always false
							return new BinaryExpression(binary.ExpressionKind, ConstantExpression.Make(ValueType.Int, "0"), ConstantExpression.Make(ValueType.Int, "1"), false);
						}

						// For keys K1 and K2, a.Uri = b.Uri becomes (a.K1 = b.K1) AND (a.K2 =
						// b.K2), and a.Uri <> b.Uri becomes (a.K1 <> b.K1) OR (a.K2 <> b.K2).
						var expressionCombinator = binary.ExpressionKind == ExpressionKind.Equal ? ExpressionKind.And : ExpressionKind.Or;
						// Keys are read from the left entity; both sides have the same entity type
						// at this point, so they apply to the right side too.
						var rewritten = lhsProperty.PropertyRef.Parent.Entity.GetAllKeys()
							 .Select(keyProperty => new BinaryExpression(binary.ExpressionKind, CreateEntityExpression(lhsProperty.PropertyRef, keyProperty.Property),
																 CreateEntityExpression(rhsProperty.PropertyRef, keyProperty.Property), false))
							 .Aggregate((SwqlExpression) null, (acc, subExpr) =>
							 {
								 //if the accumulator is null, simply return the current sub-expression.
								 if (acc == null)
									 return subExpr;

								 //otherwise, combine the accumulated expression and the current sub-expression
								 //using the proper combining logical operator
								 return new BinaryExpression(expressionCombinator, acc, subExpr, false);
							 });

						// With no key properties, Aggregate returns its null seed, and the result
						// becomes 0 = 0 (true) or 0 <> 0 (false).
						if (rewritten == null)
						{
							//both expressions are always true
							rewritten = new BinaryExpression(binary.ExpressionKind, ConstantExpression.Make(ValueType.Int, "0"), ConstantExpression.Make(ValueType.Int, "0"), false);
						}

						return rewritten;
					}
				}
			}
			return base.Visit(binary);
		}

		private static bool IsUriProperty(PropertyRef propertyRef)
		{
			// Matches the property name without regard to case, so uri and URI also count.
			return propertyRef.Property != null && propertyRef.Property.Name.Equals("Uri", StringComparison.OrdinalIgnoreCase);
		}

		private static bool IsEntityTypeApplicable(EntityRef entityRef)
		{
			// Only non-federated, non-abstract entity types without derived types qualify, so the
			// compared rows are of exactly this type.
			return entityRef != null && !entityRef.Entity.IsFederated && !entityRef.Entity.IsAbstract && !entityRef.Entity.GetDerivedTypes().Any();
		}

		/// <summary>
		/// Builds a reference to property under the same alias as the Uri property; for a subquery
		/// source, the reference is to a column the subquery already projects or one it is told to
		/// inject.
		/// </summary>
		private EntityExpression CreateEntityExpression(PropertyRef uriPropertyRef, IProperty property)
		{
			EntityExpression entityExpression;
			var qualifiedName = new QualifiedName(uriPropertyRef.Parent.Alias);
			if (uriPropertyRef.Kind != PropertyRefKind.SubQuery)
			{
				entityExpression = new EntityExpression(qualifiedName, property.Name);
			}
			else
			{
				//SWIS does not project aliased properties from subqueries
				//so we must find out whether the required property has been already injected in the subquery,
				//or inject it and alias it, so that we can reference the alias in the current query
				var subqueryPropertyRef = (SubQueryPropertyRef) uriPropertyRef;
				var subqueryEntityRef = (SubqueryEntityRef) subqueryPropertyRef.Parent;

				//in the subquery, there is no need to have them as different property refs
				//let's find out whether the required property was natively selected by the user
				var uriPropertyRefInSubquery = subqueryPropertyRef.TargetPropertyRef;
				// Reuses a column the user already selected in the subquery when it has the same
				// parent and property identity, so nothing needs injecting.
				var precheckuributprojection = subqueryEntityRef.PropertyRefs.Values.FirstOrDefault(pr => pr.Parent == uriPropertyRefInSubquery.Parent && pr.Property?.Identity == property.Identity);
				if (precheckuributprojection != null)
				{
					//the property was found, let's use it
					entityExpression = new EntityExpression(qualifiedName, precheckuributprojection.Alias);
				}
				else
				{
					//the property must be injected into the subquery
					List<InjectedColumnInfo> subqueryColumns;
					if (!subqueryColumnsToInject.TryGetValue(subqueryEntityRef, out subqueryColumns))
					{
						subqueryColumns = new List<InjectedColumnInfo>();
						subqueryColumnsToInject.Add(subqueryEntityRef, subqueryColumns);
					}

					//let's find out whether any sibling query has already injected the required property
					var column = subqueryColumns.FirstOrDefault(c => c.UriPropertyRef == uriPropertyRefInSubquery && c.Property?.Identity == property.Identity);
					if (column == null)
					{
						//no one has injected it yet, we do it now and we make a note of it for the others
						var subSource = currentStatement.FromClause.GetSourceForAlias(uriPropertyRef.Parent.Alias);
						var subquerySelectClause = (SelectStatement) subSource.Expression;

						var subqueryState = state.SubQueries[subquerySelectClause.Tag];
						column = new InjectedColumnInfo
							  {
								  Alias = subqueryState.GenerateInternalAlias("K"),
								  UriPropertyRef = uriPropertyRefInSubquery,
								  Property = property
							  };
						subqueryColumns.Add(column);
					}

					entityExpression = new EntityExpression(qualifiedName, column.Alias);
				}
			}

			//outside of the FROM, WHERE and GROUP BY clauses the key columns must also be grouped
			if (!preGroupByClause && (currentStatement.SelectClause.AggregateDefined || currentStatement.GroupBy.IsDefined))
			{
				List<EntityExpression> groupByExpressions;
				if (!additionalGroupByExpressions.TryGetValue(uriPropertyRef, out groupByExpressions))
				{
					groupByExpressions = new List<EntityExpression>();
					additionalGroupByExpressions.Add(uriPropertyRef, groupByExpressions);
				}
				// A separate copy of the expression is stored for GROUP BY rather than the
				// instance placed in the rewritten clause.
				groupByExpressions.Add(new EntityExpression(entityExpression));
			}

			return entityExpression;
		}

		/// <summary>
		/// One column a subquery must project: the key property, the Uri property reference inside
		/// the subquery, and the alias the outer query uses.
		/// </summary>
		class InjectedColumnInfo
		{
			public string Alias { get; set; }
			public PropertyRef UriPropertyRef { get; set; }
			public IProperty Property { get; set; }
		}
	}

	/// <summary>
	/// Calls the callback with each operand of a comparison or null test, and with each bare entity
	/// expression outside them.
	/// </summary>
	internal class ValueExpressionFinder : DefaultSwqlExpressionVisitor
	{
		private readonly Action<SwqlExpression> valueExpression;

		public ValueExpressionFinder(Action<SwqlExpression> valueExpression)
		{
			this.valueExpression = valueExpression;
		}

		public void Find(SwqlExpression expression)
		{
			// With no callback the walk is skipped, since nothing would be reported.
			ArgumentCheck.NotNull(expression, "expression");
			if (valueExpression != null)
			{
				expression.Accept(this);
			}
		}

		internal override void Visit(BinaryExpression binary)
		{
			switch (binary.ExpressionKind)
			{
				// For comparison, pattern, membership and type-test operators, both operands are
				// reported and not walked into, so a.X = b.Y yields a.X and b.Y.
				case ExpressionKind.LessThan:
				case ExpressionKind.LessThanEqual:
				case ExpressionKind.Equal:
				case ExpressionKind.GreaterThanEqual:
				case ExpressionKind.GreaterThan:
				case ExpressionKind.NotEqual:
				case ExpressionKind.Like:
				case ExpressionKind.NotLike:
				case ExpressionKind.In:
				case ExpressionKind.NotIn:
				case ExpressionKind.IsA:
					valueExpression?.Invoke(binary.Left);
					valueExpression?.Invoke(binary.Right);
					return;
			}

			//go deeper only for and/or/not etc.
			base.Visit(binary);
		}

		/// <summary>
		/// Only IS NULL and IS NOT NULL report their operand; other unary expressions are neither
		/// reported nor descended into.
		/// </summary>
		internal override void Visit(UnaryExpression unary)
		{
			if (unary.Operator == UnaryOperator.IsNull || unary.Operator == UnaryOperator.IsNotNull)
			{
				valueExpression?.Invoke(unary.Expression);
			}
		}

		/// <summary>
		/// Reached for entity expressions not inside a handled comparison, such as a property used
		/// directly as a condition.
		/// </summary>
		internal override void Visit(EntityExpression entityExpression)
		{
			valueExpression?.Invoke(entityExpression);
		}
	}
}
