/*
 * Rewrites a parsed select statement so that a query over federated entities becomes one statement
 * per target data provider, recombined with UNION and, when needed, wrapped in an outer statement.
 * Visit(SelectStatement) first copies the tree through the base duplicator, handing nested selects
 * to child expanders that use their own sub-query state. FederatedEntityAggregator then decides
 * whether the query qualifies, the schema mappings and the evaluator's server list pick the
 * providers, GetPrunedStatement narrows the select list, and one InheritanceExpander per provider
 * substitutes concrete entities or the null entity. Any rewrite sets state.Restart, so Process
 * returns a fresh stateless copy and the preprocessing pipeline runs again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Data.Entity.Mapping;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Federation;
using ValteMex.Data.Query.Optimizer;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
	/// <summary>
	/// An Adapter to expand entity references with Federation here and at a later point in time SchemaExpander
	/// wouldn't be so big and non readable.
	/// </summary>
	internal sealed class FederationExpander : ParseTreeDuplicator, IPreProcessorStep
	{
		private readonly IFederationSettingsProvider federationSettingsProvider;
		private readonly IFederatedSiteRegistry siteRegistry;
		private readonly IDataProviderCatalog providerCatalog;
		private readonly FederationExpressionEvaluator expressionEvaluator;
		/// <summary>
		/// State of the enclosing query, or null for a top-level expander; used to allocate the
		/// wrapper alias and to re-register sub-query state when the statement being expanded is
		/// itself a subquery.
		/// </summary>
		private readonly PreProcessorState parentState;
		/// <summary>
		/// Assigned on every Process call and read throughout Visit, so visiting is only valid
		/// after Process has stored it.
		/// </summary>
		private PreProcessorState state;

		private readonly ISchema schema;
		private readonly IAccessControlResolver accessControlResolver;
		/// <summary>
		/// Resolved once in the constructor and put in place of any entity a provider does not
		/// hold, so each per-provider statement still names an entity.
		/// </summary>
		private readonly IEntityType nullEntity;

		/// <summary>
		/// True while the outermost select's children are being copied; any select met during that
		/// time is a nested query and goes to a child expander instead of being expanded in place.
		/// </summary>
		private bool processingSelect;

		public FederationExpander(ISchema schema, IAccessControlResolver accessControlResolver,
			FederationExpressionEvaluator expressionEvaluator, IFederationSettingsProvider settingsProvider, IFederatedSiteRegistry siteRegistry, IDataProviderCatalog providerCatalog)
			: this(schema, accessControlResolver, expressionEvaluator, settingsProvider, siteRegistry, null, providerCatalog)
		{
		}

		/// <summary>
		/// The evaluator and parent state are stored unchecked; Visit reads the evaluator's
		/// ServerList once a federated query is found. Throws ArgumentException when the schema has
		/// no System.NullEntity.
		/// </summary>
		private FederationExpander(ISchema schema, IAccessControlResolver accessControlResolver,
			FederationExpressionEvaluator expressionEvaluator, IFederationSettingsProvider federationSettingsProvider, IFederatedSiteRegistry siteRegistry, PreProcessorState parentState, IDataProviderCatalog providerCatalog)
		{
			this.providerCatalog = providerCatalog ?? throw new ArgumentNullException("providerCatalog");
			this.schema = schema ?? throw new ArgumentNullException("schema");
			this.accessControlResolver = accessControlResolver ?? throw new ArgumentNullException("accessControlResolver");
			this.federationSettingsProvider = federationSettingsProvider ?? throw new ArgumentNullException("federationSettingsProvider");
			this.siteRegistry = siteRegistry ?? throw new ArgumentNullException("siteRegistry");
			this.expressionEvaluator = expressionEvaluator;
			this.parentState = parentState;
			if (!schema.GetEntity("System.NullEntity", out nullEntity))
			{
				throw new ArgumentException("Schema doesn't contain definition for System.NullEntity", "schema");
			}
		}

		/// <summary>
		/// Both condition checks are empty, so this step imposes no pre- or postconditions on the
		/// statement.
		/// </summary>
		public void CheckPreConditions(SelectStatement processedStatement)
		{
		}

		public void CheckPostConditions(SelectStatement processedStatement)
		{
		}

		/// <summary>
		/// Stores the state for Visit, copies the tree through this visitor and flags a restart
		/// when a different instance comes back. Restart may already be set by an earlier step; in
		/// either case the result is copied once more through ParseTreeDuplicatorNoState before
		/// return.
		/// </summary>
		public SelectStatement Process(SelectStatement statement, PreProcessorState preProcessorState)
		{
			if (preProcessorState == null)
			{
				throw new ArgumentNullException("preProcessorState");
			}
			state = preProcessorState;
			SelectStatement processedStatement = (SelectStatement)statement.Accept(this);
			if (!ReferenceEquals(processedStatement, statement))
			{
				state.Restart = true;
			}
			if (state.Restart)
			{
				processedStatement = (SelectStatement)processedStatement.Accept(new ParseTreeDuplicatorNoState());
			}
			return processedStatement;
		}

		/// <summary>
		/// Maps the full name of each column expression built by GetPrunedStatement to the name the
		/// inner statement exposes it under: the generated COL alias when a name clashed, otherwise
		/// the property alias. RewriteSelectClause reads it, and it is cleared on each pruning.
		/// </summary>
		private readonly Dictionary<string, string> prunedColumnPropertiesToAlias = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		internal override SwqlExpression Visit(SelectStatement statement)
		{
			if (processingSelect)
			{
				// The nested select must already have sub-query state registered under its Tag; a
				// missing entry makes the dictionary lookup throw.
				PreProcessorState subQueryState = state.SubQueries[statement.Tag];
				FederationExpander expander = new FederationExpander(schema, accessControlResolver, expressionEvaluator, federationSettingsProvider, siteRegistry, subQueryState.OuterQuery ?? state, providerCatalog);
				SelectStatement result = expander.Process(statement, subQueryState);
				// Restart and non-cacheable results of the nested query propagate upward so the
				// whole statement is reprocessed and not cached.
				if (subQueryState.Restart)
				{
					state.Restart = true;
				}
				if (!subQueryState.QueryPlanCacheable)
				{
					state.QueryPlanCacheable = false;
				}
				return result;
			}
			processingSelect = true;
			SelectStatement expanded = (SelectStatement)base.Visit(statement);
			processingSelect = false;
			// Check to see which entities are being selected and if all of them are federated.
			FederatedEntityAggregator entityFinder = new FederatedEntityAggregator();
			HashSet<EntityType> targetEntities = entityFinder.FindEntities(expanded);
			IEnumerable<EntityRef> entityRefs = entityFinder.EntityRefs;
			// Leaves the query alone when any entity source is not federated, when a join lacks a
			// site-id equality, or when no entity source exists at all, for example when all
			// sources are subqueries.
			if (!entityFinder.AllEntitiesAreBeingFederated || targetEntities.Count == 0)
			{
				return expanded;
			}
			// Locate the target providers the entities are in
			HashSet<string> entityProviderNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			// Providers recorded by earlier steps for each entity ref restrict the search below;
			// an empty set means every provider is acceptable.
			if (state.ParticipatingProviders.Count > 0)
			{
				foreach (HashSet<string> providerNames in state.ParticipatingProviders.Values)
				{
					entityProviderNames.UnionWith(providerNames);
				}
			}
			// Check first if we have anything to do with multi-target at all
			bool aggregatesDefined = expanded.SelectClause.AggregateDefined || expanded.GroupBy.IsDefined;
			bool topDefined = expanded.SelectClause.TopDefined;
			bool groupByDefined = expanded.GroupBy.IsDefined;
			bool distinctDefined = expanded.SelectClause.Distinct;
			// Only the WHERE clause is searched for subqueries.
			SubqueryFinder subQueryFinder = new SubqueryFinder();
			subQueryFinder.Visit(expanded.WhereClause);
			bool hasSubqueries = subQueryFinder.HasSubqueries;
			Dictionary<string, ProviderInfo> targetProviders = new Dictionary<string, ProviderInfo>(StringComparer.OrdinalIgnoreCase);
			foreach (EntityType baseEntity in targetEntities) // uhm, search the star schema with inheritance  here
			{
				foreach (EntityType derivedType in baseEntity.GetDerivedTypes(true).ToList())
				{
					IEntityTypeMapping entityTypeMapping;
					if (schema.GetEntityMapping(derivedType.Identity, out entityTypeMapping))
					{
						// The provider is taken from the first storage fragment of the first
						// partition of the mapping.
						IStorageElement storageEntityType = entityTypeMapping.Partitions[0].MappingFragments[0].StorageEntityType;
						// With federation switched off, a federated type is still used only when
						// its provider's site is registered and marked to always include entities.
						if (!federationSettingsProvider.FederationEnabled && derivedType.IsFederated)
						{
							IFederatedSiteInfo site = siteRegistry.GetSiteForProvider(storageEntityType.ProviderName);

							if (site == null || !site.AlwaysIncludeEntities)
							{
								// This entity used to be part of the query, but Federation is now disabled and it's not an
								// always-include entity, so don't include the entity.
								continue;
							}
						}
						if (entityProviderNames.Count > 0 && !entityProviderNames.Contains(storageEntityType.ProviderName))
						{
							continue;
						}
						// A provider absent from the evaluator's server list is never a target.
						if (!expressionEvaluator.ServerList.ContainsKey(storageEntityType.ProviderName))
						{
							continue;
						}
						ProviderInfo info;
						if (!targetProviders.TryGetValue(storageEntityType.ProviderName, out info))
						{
							info = new ProviderInfo(storageEntityType.ProviderName);
							targetProviders.Add(info.ProviderName, info);
						}
						// Only the first derived type found per base entity is kept for a
						// provider, and the reference count rises once per base entity. Example:
						// base A with derived A1 and A2 both mapped to provider P records
						// Entities[A] = A1, ignores A2 and leaves the count at 1.
						if (!info.Entities.ContainsKey(baseEntity.Identity))
						{
							info.IncrementRef();
							info.Entities.Add(baseEntity.Identity, derivedType);
						}
					}
				}
			}

			// A provider that cannot be found in the catalog does not count as non-local here.
			bool nonLocal = targetProviders.Any(n =>
			{
				IDataProvider provider;
				return providerCatalog.TryGetDataProvider(n.Value.ProviderName, out provider) && !provider.ProviderInfo.IsLocal;
			});

			// With no target providers the expansion continues only if federation is enabled,
			// yielding a single push built from null entities; with targets it continues only if
			// at least one is non-local.
			if (targetProviders.Count == 0 ? !federationSettingsProvider.FederationEnabled : !nonLocal)
			{
				return expanded;
			}

			SelectStatement storageStatement = GetPrunedStatement(expanded, entityRefs, aggregatesDefined, topDefined, targetProviders.Count > 1);

			List<SelectStatement> pushes = new List<SelectStatement>(Math.Max(targetProviders.Count, 1));
			RowWindowClauseRemover rowWindowClauseRemover = new RowWindowClauseRemover();

			// DefaultIfEmpty yields one null provider when there are no targets, so exactly one
			// push is built and every entity in it becomes the null entity.
			foreach (ProviderInfo kv in targetProviders.Values.DefaultIfEmpty())
			{
				ProviderInfo provider = kv;
				InheritanceExpander expander = new InheritanceExpander(schema, accessControlResolver, federationSettingsProvider, siteRegistry, expressionEvaluator, (entityRef, rootEntity, entityList) =>
				{
					IEntityType tmp;
					// null means that the inheritance list is empty and the subquery would fail
					entityList.Add(provider != null && provider.Entities.TryGetValue(rootEntity.Identity, out tmp) &&
						(!state.ParticipatingProviders.TryGetValue(entityRef, out var hs) || hs.Contains(provider.ProviderName))
						? tmp
						: nullEntity);
				}, false, true);
				SelectStatement providerStatement = expander.Process(storageStatement, state);
				// If any provider's statement is returned unchanged, the whole expansion is
				// abandoned, including pushes already built, and the copied statement is returned.
				if (ReferenceEquals(providerStatement, storageStatement))
				{
					// So, no substitutions has been done, because there is probably nothing to do with federation.
					// For example, if there is an inner join with ViewInfo (not federated at all)
					return expanded;
				}

				// The second and later pushes become UNION members, so each gets a fresh "_fed"
				// internal alias as its tag and its own registered sub-query state.
				if (pushes.Count != 0)
				{
					providerStatement = new SelectStatement(providerStatement.SelectClause, providerStatement.FromClause, providerStatement.WhereClause, providerStatement.GroupBy,
						providerStatement.OrderBy, providerStatement.Unions, null, null, state.GenerateInternalAlias("_fed"));
					state.MakeSubQueryState(providerStatement.Tag, false);
				}

				// Row windows are stripped from every push; the original one is reapplied further
				// down to the first push or carried by the outer ORDER BY.
				providerStatement = (SelectStatement)rowWindowClauseRemover.Visit(providerStatement);

				pushes.Add(providerStatement);
			}

			SelectStatement first = pushes[0];
			bool needsAggregation = false;
			IEnumerable<UnionClause> newUnions = Enumerable.Empty<UnionClause>();
			// Do we need a proper outercall?
			if (pushes.Count == 1 && !aggregatesDefined)
			{
				// Nope, just issue UNION-query instead with `FederatedQuery`-libraries help
				needsAggregation = false;
				newUnions = expanded.Unions.Count > 0 ? expanded.Unions : Enumerable.Empty<UnionClause>();
			}
			else if ((pushes.Count > 1 && (expanded.Unions.Count > 0 || expanded.OrderBy.IsDefined)) || aggregatesDefined || topDefined ||
				groupByDefined || hasSubqueries)
			{
				needsAggregation = true;
				// 1) We need expand the whole query child with an outer call
				// 2) We need move top expressions and sorting expressions to take information about aggregations into account
				if (aggregatesDefined || groupByDefined)
				{
					// Under aggregation or grouping the union flag is false regardless of
					// DISTINCT; otherwise it follows DISTINCT.
					newUnions = pushes.Skip(1).Select(s => new UnionClause(s, false));
				}
				else
				{
					newUnions = pushes.Skip(1).Select(s => new UnionClause(s, distinctDefined));
				}
			}
			else if (pushes.Count > 1)
			{
				// No outer calling needed for now
				needsAggregation = false;
				SelectClause translatedSelectClause = expanded.SelectClause;
				// Each later push is given the original select clause so that all UNION members
				// project the same columns as the first.
				newUnions = pushes.Skip(1).Select(s => new UnionClause(new SelectStatement(s, translatedSelectClause), distinctDefined));
			}

			// Subqueries are removed from the inner WHERE only when an outer statement is built,
			// because that outer statement then applies the full original WHERE.
			bool strippedWhereClauseOfSubquery = hasSubqueries && needsAggregation;
			// GROUP BY is never pushed to providers; WITH and RETURN stay here only when no
			// wrapper will carry them.
			SelectStatement modified = new SelectStatement(first.SelectClause, first.FromClause,
				StripWhereClauseOfSubquery(first.WhereClause, strippedWhereClauseOfSubquery), null, !needsAggregation && expanded.OrderBy.RowWindow != null ?
				new OrderByClause(first.OrderBy.Columns, expanded.OrderBy.RowWindow) : first.OrderBy,
				newUnions, (needsAggregation) ? null : expanded.Withs, (needsAggregation) ? null : expanded.Return, expanded.Tag);

			// split current query to outer and inner calls an push parts of the info to storages
			if (needsAggregation)
			{
				// The first source's alias of the first push becomes the alias of the derived
				// table, and every outer expression is re-qualified with it.
				string sourceAlias = modified.FromClause.Sources[0].Alias;
				// ok lets push datetimefunction calls
				PushDateTimeCalls(sourceAlias, ref expanded, ref modified);
				// everything else is pushed, now lets issue the query
				SourceExpression source = new SourceExpression(modified, sourceAlias, null, true, null);
				SelectClause newSelectClause = RewriteSelectClause(expanded.SelectClause, sourceAlias);
				// DISTINCT is dropped from the outer select when it aggregates or groups.
				if ((aggregatesDefined | groupByDefined) && distinctDefined)
				{
					newSelectClause = (SelectClause)new DistinctRemover().Visit(newSelectClause);
				}
				WhereClause newWhereClause = strippedWhereClauseOfSubquery ? RewriteExpression(expanded.WhereClause, sourceAlias, false) : new WhereClause();
				GroupByClause newGroupBy = RewriteGroupClause(expanded.GroupBy, newSelectClause, sourceAlias);
				// Only fully qualified ORDER BY names are re-qualified; bare column names are left
				// as written.
				OrderByClause newOrderBy = RewriteExpression(expanded.OrderBy, sourceAlias, true);
				// A subquery's wrapper alias comes from the parent state so it is unique in the
				// enclosing query.
				string statementAlias = statement.Tag != null ? parentState.GenerateInternalAlias("_fed") : state.GenerateInternalAlias("_fed");

				modified = new SelectStatement(newSelectClause, new FromClause(new[] { source }), newWhereClause, newGroupBy, newOrderBy, expanded.Unions,
					expanded.Withs, expanded.Return, statementAlias);

				if (statement.Tag != null)
				{
					// The sub-query state that was registered under the old tag is moved beneath
					// the new wrapper state, which the parent now knows under the new alias.
					PreProcessorState statePassedFromOuter = parentState.SubQueries[statement.Tag];
					parentState.SubQueries.Remove(statement.Tag);
					PreProcessorState fedExpanderState = parentState.MakeSubQueryState(statementAlias, true);
					fedExpanderState.SubQueries[statement.Tag] = statePassedFromOuter;
				}
				else
				{
					// For a top-level statement every existing sub-query state is moved beneath
					// the new wrapper state, since those subqueries now live inside the inner
					// statement.
					Dictionary<string, PreProcessorState> currentSubqueryDictionaryCopy = new Dictionary<string, PreProcessorState>(state.SubQueries);
					state.SubQueries.Clear();
					PreProcessorState fedExpanderState = state.MakeSubQueryState(statementAlias, true);
					foreach (KeyValuePair<string, PreProcessorState> keyValuePair in currentSubqueryDictionaryCopy)
					{
						fedExpanderState.SubQueries[keyValuePair.Key] = keyValuePair.Value;
					}
				}
			}
			else
			{
				// Without a wrapper the original select clause and ORDER BY are put back over the
				// first push's FROM, WHERE and unions.
				modified = new SelectStatement(expanded.SelectClause, modified.FromClause, modified.WhereClause, null, expanded.OrderBy,
					modified.Unions, expanded.Withs, expanded.Return, expanded.Tag);
			}

			processingSelect = false;
			// Every path that reaches this point has rewritten the statement, so a restart is
			// always requested.
			state.Restart = true;
			return modified;
		}

		/// <summary>
		/// Sets its flag on the first select it meets and does not descend into it.
		/// </summary>
		private class SubqueryFinder : DefaultSwqlExpressionVisitor
		{
			public bool HasSubqueries { get; private set; }

			internal override void Visit(SelectStatement statement)
			{
				HasSubqueries = true;
			}
		}

		/// <summary>
		/// Collects each distinct entity expression it meets, then keeps visiting its children.
		/// </summary>
		private class EntityExpressionFinder : DefaultSwqlExpressionVisitor
		{
			public List<EntityExpression> EntityExpressions = new List<EntityExpression>();

			internal override void Visit(EntityExpression entityExpression)
			{
				if (!EntityExpressions.Contains(entityExpression))
				{
					EntityExpressions.Add(entityExpression);
				}
				base.Visit(entityExpression);
			}
		}

		/// <summary>
		/// Keeps TOP and the columns but turns DISTINCT off.
		/// </summary>
		private class DistinctRemover : ParseTreeDuplicatorNoState
		{
			internal override SwqlExpression Visit(SelectClause selectClause)
			{
				return new SelectClause(selectClause.Top, false, selectClause.Columns);
			}
		}

		/// <summary>
		/// Keeps only the ORDER BY columns, dropping any row window.
		/// </summary>
		private class RowWindowClauseRemover : ParseTreeDuplicatorNoState
		{
			internal override SwqlExpression Visit(OrderByClause orderByClause)
			{
				return new OrderByClause(orderByClause.Columns);
			}
		}

		/// <summary>
		/// Re-qualifies grouping expressions with the alias, then appends to every grouping set
		/// each entity column of the outer select that is not already grouped, compared by full
		/// name ignoring case. Example: an outer select of d.X and COUNT(*) grouped by d.Y becomes
		/// grouped by d.Y and d.X.
		/// </summary>
		private GroupByClause RewriteGroupClause(GroupByClause groupBy, SelectClause newSelectClause, string alias)
		{
			if (!groupBy.IsDefined)
			{
				return groupBy;
			}

			GroupByClause rewritten = RewriteExpression(groupBy, alias, false);

			if (rewritten == null)
			{
				return null;
			}

			EntityExpressionFinder entityExpressionsFinder = new EntityExpressionFinder();
			entityExpressionsFinder.Visit(rewritten);

			List<EntityExpression> missingExpressions = newSelectClause.Columns
				.Where(c => c.Expression.ExpressionKind == ExpressionKind.Entity)
				.Select(c => c.Expression as EntityExpression)
				.Where(entityExpr => !entityExpressionsFinder.EntityExpressions.Any(grpExpr => grpExpr.FullName.Equals(entityExpr.FullName, StringComparison.OrdinalIgnoreCase)))
				.ToList();

			return new GroupByClause(rewritten.GroupingSets
						.Select(groupingSet => new GroupingSet(groupingSet.Expressions.Concat(missingExpressions))), rewritten.Having);
		}

		/// <summary>
		/// Returns default for null input; otherwise each entity expression is replaced by
		/// alias.Member, and with onlyFullyQualifed set, expressions without an entity part are
		/// kept unchanged.
		/// </summary>
		private static T RewriteExpression<T>(T expression, string alias, bool onlyFullyQualifed) where T : SwqlExpression
		{
			if (expression == null)
			{
				return default(T);
			}

			return (T)EntityExpressionRewriter.RewriteExpression(expression, e =>
			{
				// Rewrite e.g [Orion.Nodes].NodeID to d.NodeID
				// Ignore if dealing with an implicitly qualifed name e.g [NodeID]
				// In the case where the name is e.g [Orion.Nodes.NodeID] we need to get rid of the Alias portion of the name.
				// See AlertDetailsSwqlResourceDataProvider for an example of a query that has this problem.
				if (onlyFullyQualifed && !e.EntityDefined)
				{
					return e;
				}

				return new EntityExpression(new QualifiedName(alias, e.Member));
			}, false);
		}

		/// <summary>
		/// Each entity expression is re-qualified with the alias, using the pruned column's exposed
		/// name when it was renamed. Example: if b.Name was exposed as a generated COL alias
		/// because a.Name came first, b.Name becomes alias.COLn.
		/// </summary>
		private SelectClause RewriteSelectClause(SelectClause selectClause, string alias)
		{
			return (SelectClause)EntityExpressionRewriter.RewriteExpression(selectClause, e =>
			{
				string memberName;
				if (!prunedColumnPropertiesToAlias.TryGetValue(e.FullName, out memberName))
				{
					memberName = e.Member;
				}
				return new EntityExpression(new QualifiedName(alias, memberName));
			}, false);
		}

		/// <summary>
		/// The select list is rebuilt only when aggregates, TOP, multi-provider ORDER BY, unions,
		/// more than one join or more than one source are present; otherwise the original select
		/// clause is kept.
		/// </summary>
		private SelectStatement GetPrunedStatement(SelectStatement statement, IEnumerable<EntityRef> entityRefs, bool aggregatesDefined, bool topDefined, bool multipleTargetProviders)
		{
			prunedColumnPropertiesToAlias.Clear();
			SelectClause selectClause = statement.SelectClause;

			if (aggregatesDefined || topDefined || (multipleTargetProviders && statement.OrderBy.IsDefined)
				|| statement.Unions.Count > 0 || statement.FromClause.Joins.Count > 1 || statement.FromClause.Sources.Count > 1)
			{
				List<ColumnExpression> newColumns = new List<ColumnExpression>();

				var refComparer = PropertyRefComparer.Default;
				HashSet<PropertyRef> usedPropertyRefs = new HashSet<PropertyRef>(refComparer);
				HashSet<string> usedPropertyNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

				foreach (EntityRef entityRef in entityRefs)
				{
					foreach (PropertyRef propertyRef in entityRef.PropertyRefs.Values)
					{
						PropertyRef targetPropertyRef = (propertyRef as SubQueryPropertyRef)?.TargetPropertyRef;

						// Unmap inherited properties, comparer handles comparisons
						if (!usedPropertyRefs.Add(targetPropertyRef ?? propertyRef))
						{
							// Already included
							continue;
						}

						// uses PropertyRef.Alias because properties get renamed on common props relation.
						// (E.g. observer, if both Event and NodeDetail referenced as observee, it would
						// become Observee_Observer because it would be ambigous after join with BaseEvent.
						// Entitiies referenced through the nested subqueries need the alias as well.
						string propertyAlias = (targetPropertyRef != null) ? targetPropertyRef.Alias : // for subqueries
							(propertyRef.Kind == PropertyRefKind.ComputedExpression || entityRef is SubqueryEntityRef) ? propertyRef.Alias :
							propertyRef.Property.Name;

						// If properties with same name, but from different
						// providers are used (e.g unmanaging node) then rename one of them to avoid name collision
						string columnAlias = usedPropertyNames.Add(propertyAlias) ? null : state.GenerateInternalAlias("COL");

						EntityExpression propertyExpression = new EntityExpression(new QualifiedName(entityRef.Alias), propertyAlias);
						ColumnExpression propertyColumn = new ColumnExpression(propertyExpression, columnAlias);

						newColumns.Add(propertyColumn);

						prunedColumnPropertiesToAlias.Add(propertyExpression.FullName, columnAlias ?? propertyAlias);
					}
					usedPropertyRefs.Clear();
				}

				// A NULL constant aliased "_null" keeps the select list from being empty when no
				// property was referenced.
				if (newColumns.Count == 0)
				{
					ColumnExpression nullColumn = new ColumnExpression(new ConstantExpression(SWQL.ValueType.NULL, "NULL"), "_null");
					newColumns.Add(nullColumn);
				}

				selectClause = new SelectClause(null, false, newColumns);
			}

			// remove having / groupBy (GROUP BY can be applied on aggregates only), an ptional with, orderBy
			return new SelectStatement(selectClause, statement.FromClause, statement.WhereClause, null, null, null, null, null);
		}

		/// <summary>
		/// Removes subqueries from the WHERE clause only when the flag is set; otherwise returns
		/// the clause as given.
		/// </summary>
		private WhereClause StripWhereClauseOfSubquery(WhereClause whereClause, bool hasSubquery)
		{
			if (!hasSubquery)
			{
				return whereClause;
			}
			return WhereClauseSubqueryStripper.Strip(whereClause);
		}

		/// <summary>
		/// Date/time calls that DateTimeFunctionPushdownSupport selects are replaced in the outer
		/// statement by sourceAlias.COLn references, one alias per distinct call, and the calls
		/// themselves are added as aliased columns to the inner statement and to each of its
		/// unions, so every UNION member returns them. Both references are reassigned only when
		/// some call was replaced.
		/// </summary>
		private void PushDateTimeCalls(string sourceAlias, ref SelectStatement translated, ref SelectStatement finalStatement)
		{
			Dictionary<FunctionCallExpression, EntityExpression> calls = new Dictionary<FunctionCallExpression, EntityExpression>();
			SelectStatement newTranslated = (SelectStatement)FunctionCallReplacer.RewriteExpression(translated, expression =>
			{
				if (DateTimeFunctionPushdownSupport.ShouldBeReplaced(expression))
				{
					EntityExpression entity;
					if (!calls.TryGetValue(expression, out entity))
					{
						// please don't try to reuse existing query processing state, It won't work correctly if an entity is partially processed, so I suggest
						// just creating a new one.
						entity = new EntityExpression(new QualifiedName(sourceAlias), state.GenerateInternalAlias("COL"));
						calls.Add(expression, entity);
					}
					return entity;
				}
				return expression;
			}, false);

			if (!ReferenceEquals(translated, newTranslated))
			{
				translated = newTranslated;
				// alias the column
				List<ColumnExpression> newColumns = calls.Select(pair => new ColumnExpression(pair.Key, pair.Value.Member)).ToList();
				// alias them
				SelectClause selectClause = finalStatement.SelectClause.AddColumns(newColumns);
				finalStatement = new SelectStatement(finalStatement, selectClause);
				IEnumerable<UnionClause> unions = finalStatement.Unions.Select(s => new UnionClause(new SelectStatement(s.Select, s.Select.SelectClause.AddColumns(newColumns))));
				finalStatement = finalStatement.ReplaceUnions(unions);
			}
		}

		/// <summary>
		/// Visits only the outermost select; nested selects are skipped. A single instance serves
		/// one FindEntities call, since the sets and flag accumulate.
		/// </summary>
		private class FederatedEntityAggregator : DefaultSwqlExpressionVisitor
		{
			private readonly HashSet<EntityType> found = new HashSet<EntityType>();
			private readonly List<EntityRef> entityRefs = new List<EntityRef>();
			private bool allEntitiesAreBeingFederated = true;
			private bool inProcessingSelect;

			public bool AllEntitiesAreBeingFederated { get { return allEntitiesAreBeingFederated; } }

			public IEnumerable<EntityRef> EntityRefs { get { return entityRefs; } }

			internal HashSet<EntityType> FindEntities(SwqlExpression scope)
			{
				scope.Accept(this);
				return found;
			}

			internal override void Visit(SelectStatement statement)
			{
				if (inProcessingSelect)
				{
					// do not touch subselects
					return;
				}
				inProcessingSelect = true;
				base.Visit(statement);
				inProcessingSelect = false;
			}

			internal override void Visit(SourceExpression source)
			{
				// Entity sources add their entity and ref and clear the flag when the entity is
				// not federated; subquery sources contribute only their ref.
				if (source.Expression.ExpressionKind == ExpressionKind.Entity)
				{
					EntityType entity = source.EntityRef.Entity;
					if (!entity.Federate)
					{
						// We have to take cross site linking into account otherwise e.g [Orion.Nodes] JOIN [Orion.NetObjects] won't work at all.
						// Ideally, the optimizer should know about the relation between Nodes and NetObjects.
						allEntitiesAreBeingFederated = false;
					}
					found.Add(entity);
					entityRefs.Add(source.EntityRef);
				}
				else if (source.Expression.ExpressionKind == ExpressionKind.Select)
				{
					// Keep track of select statements as well for grouping.
					entityRefs.Add(source.EntityRef);
				}
			}

			/// <summary>
			/// A join whose ON condition lacks a site-id equality makes the whole query ineligible
			/// for federation.
			/// </summary>
			internal override void Visit(JoinClause joinClause)
			{
				FederationRelationSiteConditionCheck siteCheck = new FederationRelationSiteConditionCheck();
				joinClause.OnFragment.Accept(siteCheck);

				if (!siteCheck.ContainsSiteCondition)
				{
					allEntitiesAreBeingFederated = false;
				}
				base.Visit(joinClause);
			}
		}

		/// <summary>
		/// True only when an equality between two InstanceSiteId properties is seen and no OR
		/// occurs anywhere in the condition; a later equality cannot undo an OR. Example:
		/// a.InstanceSiteId = b.InstanceSiteId AND a.X = b.Y gives true.
		/// </summary>
		private class FederationRelationSiteConditionCheck : DefaultSwqlExpressionVisitor
		{
			private bool? isSiteConditionExclusive;

			public bool ContainsSiteCondition { get { return isSiteConditionExclusive == true; } }

			internal override void Visit(BinaryExpression binary)
			{
				if (binary.ExpressionKind == ExpressionKind.Equal && IsRelatedProperty(binary.Left) && IsRelatedProperty(binary.Right) && !isSiteConditionExclusive.HasValue)
				{
					isSiteConditionExclusive = true;
				}
				if (binary.ExpressionKind == ExpressionKind.Or)
				{
					isSiteConditionExclusive = false;
				}

				base.Visit(binary);
			}

			private bool IsRelatedProperty(SwqlExpression expression)
			{
				if (expression.ExpressionKind != ExpressionKind.Entity) return false;
				PropertyRef propertyRef = ((EntityExpression)expression).PropertyRef;
				// The property name is matched ignoring case; an expression without a property ref
				// or property is not related.
				if (propertyRef?.Property?.Name.Equals("InstanceSiteId", StringComparison.OrdinalIgnoreCase) == true) return true;

				return false;
			}
		}

		/// <summary>
		/// Treats inherited-property wrappers, however deeply nested, as the property they wrap;
		/// refs without a property compare by Identity ignoring case.
		/// </summary>
		private class PropertyRefComparer : IEqualityComparer<PropertyRef>
		{
			internal static readonly PropertyRefComparer Default = new PropertyRefComparer();

			public bool Equals(PropertyRef x, PropertyRef y)
			{
				IProperty propertyX = x.Property;
				IProperty propertyY = y.Property;
				if (propertyX == null)
				{
					// No underlying property, we need to compare names
					return propertyY == null && String.Equals(x.Identity, y.Identity, StringComparison.OrdinalIgnoreCase);
				}
				return Equals(propertyX, propertyY);
			}

			private static bool Equals(IProperty propertyX, IProperty propertyY)
			{
				// Sometimes InheritedProperty is used instead of the real one
				// Its wrapping can be nested
				if (propertyX is InheritedProperty ipx)
				{
					return Equals(ipx.OriginalProperty, propertyY);
				}
				if (propertyY is InheritedProperty ipy)
				{
					return Equals(propertyX, ipy.OriginalProperty);
				}
				// Default reference comparison
				return ReferenceEquals(propertyX, propertyY);
			}

			/// <summary>
			/// Unwraps inherited properties before hashing so a wrapper hashes the same as its
			/// original property.
			/// </summary>
			public int GetHashCode(PropertyRef obj)
			{
				IProperty prop = obj.Property;
				if (prop == null)
				{
					return obj.Identity.GetHashCode();
				}
				while (prop is InheritedProperty ip)
				{
					prop = ip.OriginalProperty;
				}
				return GetHashCode(prop);
			}

			private static int GetHashCode(IProperty property)
			{
				return property.GetHashCode();
			}
		}
	}
}
