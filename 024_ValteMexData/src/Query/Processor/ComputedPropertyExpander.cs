using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Federation;
using ValteMex.Data.Query.Processor.PrePostConditions;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using OrderByClause = ValteMex.Data.SWQL.AST.OrderByClause;
using SelectClause = ValteMex.Data.SWQL.AST.SelectClause;
using SelectStatement = ValteMex.Data.SWQL.AST.SelectStatement;
using WhereClause = ValteMex.Data.SWQL.AST.WhereClause;
using ValueType = ValteMex.Data.SWQL.ValueType;
using QualifiedName = ValteMex.Data.SWQL.AST.QualifiedName;

namespace ValteMex.Data.Query.Processor
{
	/// <summary>
	/// Expands references to computed properties into the expression that implements each property.
	/// </summary>
	internal class ComputedPropertyExpander : ParseTreeDuplicator, IPreProcessorStep
	{
		/// <summary>
		/// Since the subqueries must be triggered by the 'Select' and only 'Select' here.
		/// Sometimes 'Visit' may be called twice by the outer <see cref="ModelPreProcessor"/>'s <see cref="ParseTreeDuplicator.Visit"/>.
		/// Therefore to make sure a subquery is expanded only once a flag is used.
		/// </summary>
		private bool processingSelect;

		private bool didReplaceProperty;
		private PreProcessorState state;
		private bool leftJoinSourceExpanded;
		private List<PropertyRef> computedPropertyRefs;
		private JoinClause currentJoinClause;

		/// <summary>
		/// Sites from this version on can take a joined entity converted to a subquery.
		/// The version of the earliest SWIS version that has the fix is 2020.2.
		/// </summary>
		private static readonly Version SwisVersionSafeForJoinToSubquery = new Version(2020, 2);

		private readonly bool doPostConditionCheck;
		private readonly bool expandSystemProperties;
		private readonly ISiteEntityLookup siteEntityLookup;
		private readonly IFederatedSiteRegistry federatedSiteRegistry;
		private readonly Dictionary<EntityRef, EntityExpression> nonNullTestProperties;

		public ComputedPropertyExpander(
			bool expandSystemProperties,
			bool doPostConditionCheck,
			ISiteEntityLookup siteEntityLookup,
			IFederatedSiteRegistry federatedSiteRegistry)
		{
			this.expandSystemProperties = expandSystemProperties;
			this.doPostConditionCheck = doPostConditionCheck;
			this.siteEntityLookup = siteEntityLookup ?? throw new ArgumentNullException(nameof(siteEntityLookup));
			this.federatedSiteRegistry = federatedSiteRegistry ?? throw new ArgumentNullException(nameof(federatedSiteRegistry));
			this.nonNullTestProperties = new Dictionary<EntityRef, EntityExpression>();
		}

		public void CheckPreConditions(SelectStatement processedStatement)
		{
			return;
		}

		public SelectStatement Process(SelectStatement select, PreProcessorState state)
		{
			if (select == null)
				throw new ArgumentNullException(nameof(select));
			if (state == null)
				throw new ArgumentNullException(nameof(state));

			this.state = state;
			this.computedPropertyRefs = new ComputedPropertyRefsFinder().GetComputedPropertyRefs(select);

			var expanded = (SelectStatement)select.Accept(this);

			// Any rewrite here leaves the tree in a shape later steps must see again, so it is
			// re-duplicated without state and the pipeline is asked to restart.
			if (didReplaceProperty || leftJoinSourceExpanded)
			{
				var duplicator = new ParseTreeDuplicatorNoState();
				expanded = expanded.Accept(duplicator) as SelectStatement;
				state.Restart = true;
			}
			return expanded;
		}

		public void CheckPostConditions(SelectStatement processedStatement)
		{
			if (doPostConditionCheck)
				processedStatement.Accept(new NoEntityExpressionsHavePropertyWithExpressions());
		}

		internal override SwqlExpression Visit(SelectStatement statement)
		{
			if (processingSelect)
			{
				// A nested SELECT gets its own expander and state; its flags are merged back so a
				// rewrite anywhere triggers the restart.
				var state = this.state.SubQueries[statement.Tag];
				var expander = new ComputedPropertyExpander(
					expandSystemProperties,
					expandSystemProperties,//Do the post-condition check for the sub queries only when expanding system properties
					siteEntityLookup, federatedSiteRegistry);
				var expanded = expander.Process(statement, state);
				if (expander.didReplaceProperty)
					didReplaceProperty = true;
				if (expander.leftJoinSourceExpanded)
					leftJoinSourceExpanded = true;
				return expanded;
			}

			// The flag marks that the outermost SELECT is being walked, so any SELECT met later is
			// a subquery.
			processingSelect = true;
			try
			{
				return base.Visit(statement);
			}
			finally
			{
				// Reset in finally so a thrown exception does not leave later visits treating the
				// root as a subquery.
				processingSelect = false;
			}
		}

		internal override SwqlExpression Visit(EntityExpression entityExpression)
		{
			var visitedEx = base.Visit(entityExpression) as EntityExpression;
			// Once a left join source has been turned into a subquery in this pass, no further
			// properties are replaced; the restart handles them on the next pass.
			if (leftJoinSourceExpanded)
				return visitedEx;
			// Subquery property refs are skipped because their subquery is expanded by its own
			// nested expander.
			if (visitedEx.PropertyRef is object && !(visitedEx.PropertyRef is SubQueryPropertyRef))
			{
				if (visitedEx.PropertyRef.Property?.Expression is object)
				{
					// System properties are expanded only by the instance built with
					// expandSystemProperties set; the plan runs this step once without and once
					// with it.
					if (!IsSystemProperty(visitedEx.PropertyRef.Property) || expandSystemProperties)
					{
						didReplaceProperty = true;

						// The formula is written relative to its entity, so the referencing alias
						// is prefixed onto every entity expression inside it.
						var replaceEx = visitedEx.PropertyRef.Property.Expression.Accept(new EntitySetter
						{
							Entity = visitedEx.PropertyRef.Parent.Alias
						});

						//don't replace a column referencing the left or right joined entity with a null-protected expression
						if (IsPropertyRefOfCurrentJoinClause(visitedEx.PropertyRef))
							return replaceEx;

						//If a joined entity is protected against nulls in the on-clause we just need to rely on that protection
						if (!IsNonNullTestedEntity(visitedEx.PropertyRef.Parent, out var nonNullTestProperty))
							return replaceEx;

						// CASE test WHEN NULL THEN NULL ELSE formula: if the outer-joined row is
						// missing, the test column is NULL and the formula yields NULL rather than
						// a value computed from nothing.
						var nullConstant = new ConstantExpression(ValueType.NULL, "NULL");

						// Same approach as in PrimaryKeysToNull optimizer, but here we check for NULL and not for some constant value
						return new SimpleCaseExpression(new EntityExpression(nonNullTestProperty),
							new WhenClause[] { new WhenClause(nullConstant, nullConstant) },
							replaceEx);
					}
				}
			}
			return visitedEx;
		}

		private bool IsPropertyRefOfCurrentJoinClause(PropertyRef propertyRef)
		{
			return currentJoinClause is object
				   && currentJoinClause.Source.Expression.ExpressionKind == ExpressionKind.Entity
				   && propertyRef.Parent == currentJoinClause.Source.EntityRef;
		}

		internal override SwqlExpression Visit(JoinClause joinClause)
		{
			// The previous join clause is restored in finally so nested joins see their own clause
			// and the outer one is back afterwards.
			var previousJoinClause = currentJoinClause;
			currentJoinClause = joinClause;
			try
			{
				if (joinClause.Type != JoinType.Left)
					return base.Visit(joinClause);
				if (joinClause.Source.Expression.ExpressionKind != ExpressionKind.Entity)
					return base.Visit(joinClause);
				// Only left joins to a plain entity that has computed properties referenced
				// outside its own join are rewritten.
				if (!joinClause.Source.EntityRef.PropertyRefs.Values.Any(computedPropertyRefs.Contains))
					return base.Visit(joinClause);
				if (!IsConversionToSubquerySafe(joinClause))
					return base.Visit(joinClause);

				var joinSourceEntityExpression = (EntityExpression)joinClause.Source.Expression;

				// The joined entity becomes a subquery selecting each distinct property once under
				// the same alias, so outer references keep resolving.
				var sourceExpression = new SourceExpression(new SelectStatement(
					new SelectClause(
						joinClause.Source.EntityRef.PropertyRefs.Values.Distinct(SymbolicPropertyRefComparer.Instance).Select(p =>
							new ColumnExpression(
								new EntityExpression(
									new QualifiedName(p.Property.Name)))))
					, new FromClause(new[] { new SourceExpression(joinSourceEntityExpression, null) })),
					joinClause.Source.Alias);

				leftJoinSourceExpanded = true;
				return new JoinClause(sourceExpression, joinClause.Type, joinClause.OnFragment, joinClause.Tag);
			}
			finally
			{
				currentJoinClause = previousJoinClause;
			}
		}

		private bool IsConversionToSubquerySafe(JoinClause joinClause)
		{
			var entityRef = joinClause.Source.EntityRef;
			// An empty provider or unknown site returns true, meaning no subquery conversion is
			// done.
			var provider = siteEntityLookup.GetProviderForEntity(entityRef.Entity);
			if (string.IsNullOrEmpty(provider))
			{
				//defensive programming, we don't expect this could ever happen
				return true;
			}

			var site = federatedSiteRegistry.GetSiteForProvider(provider);
			if (site is null)
			{
				//defensive programming in case the id to provider mapping cache is out of sync with other caches
				return true;
			}

			// Sites at or above version 2020.2, or with a known version below it handled below,
			// decide the path; newer sites keep the subquery conversion.
			if (!IsSiteUnsafeForJoinToSubquery(site))
				return true;

			// On affected sites the join is left as is and its computed columns are instead
			// guarded by a column that is NULL exactly when the row is missing.
			var nonNullTestProperty = SelectNonNullTestProperty(joinClause.OnFragment, entityRef) ??
									  SelectDefaultNonNullTestProperty(joinClause);

			// When no test column is found, the formulas are expanded without a guard.
			if (nonNullTestProperty is object)
			{
				nonNullTestProperties[entityRef] = nonNullTestProperty;
			}

			// False here means the join clause is not converted to a subquery.
			return false;
		}

		/// <summary>
		/// Tries to find a condition in the from the on-fragment that would not be true if any columns of the right side entity are NULL.
		/// For example for the condition "a.ID > 0" it will return the column reference that references "a.ID" property.
		/// <br/>
		/// Supported conditions are:
		/// <br/>
		/// &lt;entity value or column reference&gt; &lt;binary relational operator&gt; &lt;expression&gt;
		/// <br/>
		/// &lt;entity expression or column reference&gt; &lt;LIKE, NOT LIKE&gt; &lt;expression&gt;
		/// <br/>
		/// &lt;entity value or column reference&gt; &lt;IN, NOT IN&gt; &lt;subquery&gt;
		/// <br/>
		/// &lt;entity value or column reference&gt; IS NOT NULL
		/// <br/>
		/// Can find possible candidates only in direct conditions or in conditions connected via AND logical operator.
		/// </summary>
		/// <returns>The referenced column if found or null otherwise.</returns>
		private EntityExpression SelectNonNullTestProperty(SwqlExpression expression, IEntityReference joinSourceEntityRef)
		{
			// Only AND is descended for both sides; OR is not, since one branch may hold while the
			// tested column is NULL.
			return expression switch
			{
				BinaryExpression binaryExpression
					when binaryExpression.ExpressionKind == ExpressionKind.And ||
						 binaryExpression.ExpressionKind == ExpressionKind.GreaterThan ||
						 binaryExpression.ExpressionKind == ExpressionKind.GreaterThanEqual ||
						 binaryExpression.ExpressionKind == ExpressionKind.LessThan ||
						 binaryExpression.ExpressionKind == ExpressionKind.LessThanEqual ||
						 binaryExpression.ExpressionKind == ExpressionKind.Equal ||
						 binaryExpression.ExpressionKind == ExpressionKind.NotEqual =>
					SelectNonNullTestProperty(binaryExpression.Left, joinSourceEntityRef) ??
					SelectNonNullTestProperty(binaryExpression.Right, joinSourceEntityRef),
				BinaryExpression binaryExpression
					when binaryExpression.ExpressionKind == ExpressionKind.Like ||
						 binaryExpression.ExpressionKind == ExpressionKind.NotLike ||
						 binaryExpression.ExpressionKind == ExpressionKind.In ||
						 binaryExpression.ExpressionKind == ExpressionKind.NotIn =>
					SelectNonNullTestProperty(binaryExpression.Left, joinSourceEntityRef),
				UnaryExpression { Operator: UnaryOperator.IsNotNull } unaryExpression =>
					SelectNonNullTestProperty(unaryExpression.Expression, joinSourceEntityRef),
				EntityExpression entityExpression when entityExpression.PropertyRef.Parent != joinSourceEntityRef =>
					null,
				EntityExpression entityExpression when entityExpression.PropertyRef.Property?.Expression != null =>
					null,
				EntityExpression entityExpression =>
					entityExpression,
				_ =>
					null
			};
		}

		/// <summary>
		/// We can null-protect every column with no expression so some key.
		/// </summary>
		private EntityExpression SelectDefaultNonNullTestProperty(JoinClause joinClause) =>
			joinClause.Source.EntityRef.Entity is { } entityType
				? entityType.Keys.Where(property => property.Expression == null)
					.Select(property => new EntityExpression(new QualifiedName(joinClause.Source.Alias, property.Name)))
					.FirstOrDefault()
				: null;

		private bool IsNonNullTestedEntity(EntityRef entityRef, out EntityExpression nonNullTestProperty)
		{
			return nonNullTestProperties.TryGetValue(entityRef, out nonNullTestProperty);
		}

		/// <summary>
		/// Checks if a site predates the SWIS version that takes a joined entity converted to a subquery.
		/// </summary>
		private static bool IsSiteUnsafeForJoinToSubquery(IFederatedSiteInfo siteInfo)
		{
			var version = siteInfo.SwisVersion;
			// An unknown version is treated as affected, choosing the guarded path.
			if (version == null)
			{
				//it's a fail safe, we might need to escape this kind of optimization but it's better than having a null exception
				return true;
			}
			else
			{
				// Example: 2020.1 is affected, 2020.2 and 2021.1 are not.
				return version < SwisVersionSafeForJoinToSubquery;
			}
		}

		private bool IsSystemProperty(IProperty property)
		{
			//Currently InstanceSiteId is the only special property
			if (property.Name.Equals("InstanceSiteId", StringComparison.OrdinalIgnoreCase))
				return true;
			return false;
		}

		private class EntitySetter : ParseTreeDuplicator
		{
			public string Entity { get;set;}
			internal override SwqlExpression Visit(EntityExpression entityExpression)
			{
				return new EntityExpression(
					Equals(entityExpression.QualifiedEntity, QualifiedName.Empty) ?
					new QualifiedName(Entity) :
					new QualifiedName(new[] { Entity }.Concat(entityExpression.QualifiedEntity.Components)),
					entityExpression.Member);
			}
		}

		private class ComputedPropertyRefsFinder : ParseTreeDuplicator
		{
			private bool processingSelect;
			private List<PropertyRef> propertyRefs;
			private JoinClause currentJoinClause;

			public List<PropertyRef> GetComputedPropertyRefs(SwqlExpression expression)
			{
				processingSelect = false;
				propertyRefs = new List<PropertyRef>();
				expression.Accept(this);
				return propertyRefs;
			}

			internal override SwqlExpression Visit(SelectStatement statement)
			{
				// Nested SELECTs are not searched; each subquery's expander runs its own finder.
				// The flag is never reset, as each finder is used once.
				if (processingSelect)
					return statement;

				processingSelect = true;
				return base.Visit(statement);
			}

			internal override SwqlExpression Visit(JoinClause joinClause)
			{
				var previousJoinClause = currentJoinClause;
				currentJoinClause = joinClause;
				try
				{
					return base.Visit(joinClause);
				}
				finally
				{
					currentJoinClause = previousJoinClause;
				}
			}

			internal override SwqlExpression Visit(EntityExpression entityExpression)
			{
				if (entityExpression.PropertyRef?.Property?.Expression is object)
				{
					//we exclude symbolic property refs of the same instance of join clauses because in that case the columns referenced are directly consumed in the same instance and no expansion is expected
					if (currentJoinClause is null ||
						currentJoinClause.Source.EntityRef != entityExpression.PropertyRef.Parent)
					{
						propertyRefs.Add(entityExpression.PropertyRef);
					}
				}

				return base.Visit(entityExpression);
			}
		}
	}
}
