/*
 * Rewrites a parsed query so that each source naming an entity that needs base-entity expansion
 * reads from its concrete entity types instead, combined with UNION ALL and grouped by storage
 * provider. Process stores the shared state and visits the tree. The select visitor first marks
 * date-time function calls to become column references, then narrows the acceptable providers from
 * WHERE. The join visitor narrows them further from ON, and the source visitor enumerates target
 * types and builds the replacement subqueries. Each nested select is handed to a fresh expander
 * with its own sub-state, and its Restart and cacheability results are merged back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Entity.Mapping;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Federation;
using ValteMex.Data.Query.Processor.PrePostConditions;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using QualifiedName = ValteMex.Data.SWQL.AST.QualifiedName;
using TypeHelper = ValteMex.Data.Utility.TypeHelper;
using ValueType = ValteMex.Data.SWQL.ValueType;

namespace ValteMex.Data.Query.Processor
{
	internal sealed class InheritanceExpander : ParseTreeDuplicator, IPreProcessorStep
	{
		/// <summary>
		/// Signature for a pluggable type enumeration; the default implementation ignores the
		/// EntityRef and enumerates from the root entity type alone.
		/// </summary>
		internal delegate void EnumerateTypesAction(EntityRef entityRef, EntityType rootEntity, List<IEntityType> entityList);

		/// <summary>
		/// Treats an InheritedProperty as equal to the property it wraps, so a property reached
		/// both directly and through inheritance yields one column, not two.
		/// </summary>
		internal class InheritanceAwarePropertyComparer : IEqualityComparer<IProperty>
		{
			internal static readonly InheritanceAwarePropertyComparer Default = new InheritanceAwarePropertyComparer();

			public bool Equals(IProperty x, IProperty y)
			{
				InheritedProperty inheritedX = x as InheritedProperty;
				if (inheritedX != null)
				{
					// Unwrapping recurses, so a chain of InheritedProperty wrappers reduces to the
					// innermost property before the reference comparison.
					return Equals(inheritedX.OriginalProperty, y);
				}
				InheritedProperty inheritedY = y as InheritedProperty;
				if (inheritedY != null)
				{
					return Equals(x, inheritedY.OriginalProperty);
				}
				return object.ReferenceEquals(x, y);
			}

			public int GetHashCode(IProperty obj)
			{
				InheritedProperty inherited = obj as InheritedProperty;
				if (inherited != null)
				{
					// Hashing unwraps the same way as Equals, so a wrapper and its original land
					// in the same bucket.
					return GetHashCode(inherited.OriginalProperty);
				}
				return obj.GetHashCode();
			}
		}

		/// <summary>
		/// True while this instance is visiting its own top-level statement; any SelectStatement
		/// met during that time is a subquery.
		/// </summary>
		private bool processingSelect;

		/// <summary>
		/// Maps date-time function calls to an alias.column reference.
		/// Visit(FunctionCallExpression) substitutes that reference, and MakeSelectForDerivedEntity
		/// emits the rewritten call under the same column alias in every derived select.
		/// </summary>
		private readonly Dictionary<FunctionCallExpression, EntityExpression> callsToBeReplaced = new Dictionary<FunctionCallExpression, EntityExpression>();

		/// <summary>
		/// Set by Process; every visitor method reads it, so Process must run before the tree is
		/// visited.
		/// </summary>
		private PreProcessorState state;

		private readonly ISchema schema;

		private readonly IAccessControlResolver accessControlResolver;

		private readonly IFederationSettingsProvider federationSettingsProvider;

		private readonly FederationExpressionEvaluator expressionEvaluator;

		private readonly bool clearStateWhenDone;

		private readonly bool skipNestedSelects;

		/// <summary>
		/// System.NullEntity, used as the only target when nothing concrete remains; its columns
		/// become typed NULL constants.
		/// </summary>
		private readonly IEntityType nullEntity;

		private readonly EnumerateTypesAction enumerateTypesAction;

		/// <summary>
		/// Holds only what the caller passed, possibly null, so a nested expander builds its own
		/// default delegate bound to itself rather than to this instance and its provider set.
		/// </summary>
		private readonly EnumerateTypesAction customEnumerateTypesAction;

		/// <summary>
		/// Null or empty means no provider restriction; the select and join visitors save it on
		/// entry and restore it on exit.
		/// </summary>
		private HashSet<string> acceptableProviders;

		private readonly IFederatedSiteRegistry siteRegistry;

		public InheritanceExpander(ISchema schema, IAccessControlResolver accessControlResolver, IFederationSettingsProvider federationSettingsProvider, IFederatedSiteRegistry siteRegistry, FederationExpressionEvaluator expressionEvaluator)
			: this(schema, accessControlResolver, federationSettingsProvider, siteRegistry, expressionEvaluator, null, true)
		{
		}

		internal InheritanceExpander(ISchema schema, IAccessControlResolver accessControlResolver, IFederationSettingsProvider federationSettingsProvider, IFederatedSiteRegistry siteRegistry, FederationExpressionEvaluator expressionEvaluator, EnumerateTypesAction enumerateTypesAction = null, bool clearStateWhenDone = true, bool skipNestedSelects = false)
		{
			if (accessControlResolver == null)
			{
				throw new ArgumentNullException("accessControlResolver");
			}
			if (federationSettingsProvider == null)
			{
				throw new ArgumentNullException("federationSettingsProvider");
			}
			if (expressionEvaluator == null)
			{
				throw new ArgumentNullException("expressionEvaluator");
			}
			if (schema == null)
			{
				throw new ArgumentNullException("schema");
			}
			this.schema = schema;
			this.accessControlResolver = accessControlResolver;
			this.federationSettingsProvider = federationSettingsProvider;
			this.expressionEvaluator = expressionEvaluator;
			this.clearStateWhenDone = clearStateWhenDone;
			this.siteRegistry = siteRegistry;
			this.skipNestedSelects = skipNestedSelects;
			// Construction fails unless the schema defines System.NullEntity, because expansion
			// falls back to it.
			if (!schema.GetEntity("System.NullEntity", out nullEntity))
			{
				throw new ArgumentException("Schema doesn't contain definition for System.NullEntity", "schema");
			}
			customEnumerateTypesAction = enumerateTypesAction;
			this.enumerateTypesAction = enumerateTypesAction ?? new EnumerateTypesAction(EnumerateTargetEntityTypes);
		}

		public void CheckPreConditions(SelectStatement processedStatement)
		{
		}

		public SelectStatement Process(SelectStatement select, PreProcessorState state)
		{
			if (select == null)
			{
				throw new ArgumentNullException("select");
			}
			if (state == null)
			{
				throw new ArgumentNullException("state");
			}
			this.state = state;
			// The duplicating visitor returns a rewritten copy; sub-visitors may set state.Restart
			// while it runs.
			SelectStatement selectStatement = (SelectStatement)select.Accept(this);
			// When an expansion happened and this expander owns the state, the result is run
			// through one more ParseTreeDuplicatorNoState pass.
			if (state.Restart && clearStateWhenDone)
			{
				selectStatement = (SelectStatement)selectStatement.Accept(new ParseTreeDuplicatorNoState());
			}
			return selectStatement;
		}

		public void CheckPostConditions(SelectStatement processedStatement)
		{
			// After processing, the statement is checked so that no abstract entity is still
			// referenced.
			processedStatement.Accept(new NoAbstractEntitiesReferenced());
		}

		protected override IEnumerable<ParseTreeDuplicatorNoState.StatementPiece> GetProcessingOrder()
		{
			// Sources in the From clause are rewritten only after the Select, Where, GroupBy and
			// OrderBy pieces have been visited.
			return new ParseTreeDuplicatorNoState.StatementPiece[8]
			{
				ParseTreeDuplicatorNoState.StatementPiece.Select,
				ParseTreeDuplicatorNoState.StatementPiece.Where,
				ParseTreeDuplicatorNoState.StatementPiece.GroupBy,
				ParseTreeDuplicatorNoState.StatementPiece.OrderBy,
				ParseTreeDuplicatorNoState.StatementPiece.From,
				ParseTreeDuplicatorNoState.StatementPiece.Return,
				ParseTreeDuplicatorNoState.StatementPiece.Union,
				ParseTreeDuplicatorNoState.StatementPiece.With
			};
		}

		internal override SwqlExpression Visit(SelectStatement statement)
		{
			if (processingSelect)
			{
				// With skipNestedSelects set, subqueries are returned untouched.
				if (skipNestedSelects)
				{
					return statement;
				}
				// Sub-states are looked up by the statement's Tag; the nested expander always
				// clears its own state and never skips deeper selects.
				PreProcessorState subQueryState = state.SubQueries[statement.Tag];
				InheritanceExpander nestedExpander = new InheritanceExpander(schema, accessControlResolver, federationSettingsProvider, siteRegistry, expressionEvaluator, customEnumerateTypesAction, true, false);
				SelectStatement processedSubQuery = nestedExpander.Process(statement, subQueryState);
				if (subQueryState.Restart)
				{
					state.Restart = true;
				}
				// Cacheability can only be lowered: once false, a subquery cannot turn it back to
				// true.
				if (state.QueryPlanCacheable)
				{
					state.QueryPlanCacheable = subQueryState.QueryPlanCacheable;
				}
				return processedSubQuery;
			}
			processingSelect = true;
			// The provider set is saved so that the narrowing from this WHERE does not leak to
			// sibling or enclosing scopes.
			HashSet<string> previousAcceptableProviders = acceptableProviders;
			try
			{
				List<IEntityType> targetEntityTypes = new List<IEntityType>();
				// This callback runs before WHERE is evaluated, so the enumeration here uses the
				// provider set inherited from the enclosing scope. The first parameter of each
				// call is taken to be an EntityExpression. A call is replaced only when its source
				// needs expansion and more than one target type results; with one type the call
				// stays as written.
				DateTimeFunctionPushdownSupport.FindDateTimeFunctions(statement, (FunctionCallExpression funcCall) =>
				{
					if (!callsToBeReplaced.ContainsKey(funcCall))
					{
						EntityExpression entityExpression = (EntityExpression)funcCall.Parameters[0];
						EntityRef entityRef = entityExpression.PropertyRef.Parent;
						if (statement.FromClause.GetSourceForAlias(entityExpression.QualifiedEntity.FullName).BaseEntityExpansionRequired)
						{
							EnumerateTargetEntityTypes(entityRef, targetEntityTypes);
							if (targetEntityTypes.Count > 1)
							{
								string entityAlias = entityRef.Alias;
								string columnAlias = state.GenerateInternalAlias("COL");
								callsToBeReplaced[funcCall] = new EntityExpression(new QualifiedName(entityAlias), columnAlias);
							}
							// The list is reused for every call found, so it is emptied after each
							// one.
							targetEntityTypes.Clear();
						}
					}
				});
				if (statement.WhereClause.IsDefined)
				{
					FederationExpressionEvaluator.EvaluationResult evaluationResult = expressionEvaluator.EvaluateExpressionForProviders(statement.WhereClause.Expression, state.Sources, null);
					// WHERE replaces the provider set outright, even when flattening returns null,
					// which lifts any restriction.
					acceptableProviders = FlattenAcceptableProviders(evaluationResult.EntityRefProviders);
					if (!evaluationResult.QueryPlanCacheable)
					{
						state.QueryPlanCacheable = evaluationResult.QueryPlanCacheable;
					}
				}
				return base.Visit(statement);
			}
			finally
			{
				acceptableProviders = previousAcceptableProviders;
				processingSelect = false;
			}
		}

		internal override SwqlExpression Visit(FunctionCallExpression function)
		{
			EntityExpression value;
			// Calls marked earlier become the generated column reference; the derived selects
			// compute the actual value per entity type.
			if (callsToBeReplaced.TryGetValue(function, out value))
			{
				return value;
			}
			return base.Visit(function);
		}

		internal override SwqlExpression Visit(JoinClause joinClause)
		{
			HashSet<string> previousAcceptableProviders = acceptableProviders;
			try
			{
				FederationExpressionEvaluator.EvaluationResult evaluationResult = expressionEvaluator.EvaluateExpressionForProviders(joinClause.OnFragment, state.Sources, null);
				HashSet<string> joinProviders = FlattenAcceptableProviders(evaluationResult.EntityRefProviders);
				// Unlike WHERE, an ON clause narrows providers only when it yields a non-empty
				// set; otherwise the outer set stays in force.
				if (joinProviders != null && joinProviders.Count > 0)
				{
					acceptableProviders = joinProviders;
					if (!evaluationResult.QueryPlanCacheable)
					{
						state.QueryPlanCacheable = evaluationResult.QueryPlanCacheable;
					}
				}
				return base.Visit(joinClause);
			}
			finally
			{
				acceptableProviders = previousAcceptableProviders;
			}
		}

		/// <summary>
		/// Merges the per-entity provider sets into one. A null or empty dictionary gives null; for
		/// example {A:{p1}, B:{p2,p3}} gives {p1,p2,p3}.
		/// </summary>
		private static HashSet<string> FlattenAcceptableProviders(Dictionary<EntityRef, HashSet<string>> evaluationResultEntityRefProviders)
		{
			HashSet<string> providers = null;
			if (evaluationResultEntityRefProviders != null)
			{
				foreach (KeyValuePair<EntityRef, HashSet<string>> evaluationResultEntityRefProvider in evaluationResultEntityRefProviders)
				{
					if (providers == null)
					{
						providers = evaluationResultEntityRefProvider.Value;
						continue;
					}
					providers.UnionWith(evaluationResultEntityRefProvider.Value);
				}
				return providers;
			}
			return providers;
		}

		internal override SwqlExpression Visit(SourceExpression source)
		{
			// Only plain entity sources with a resolved EntityRef and the expansion flag are
			// rewritten; subselect sources fall through to the base visitor.
			if (source.BaseEntityExpansionRequired && source.ExpressionKind == ExpressionKind.Source && source.Expression.ExpressionKind != ExpressionKind.Select && source.EntityRef != null)
			{
				List<IEntityType> targetEntityTypes = new List<IEntityType>();
				EnumerateTargetEntityTypes(source.EntityRef, targetEntityTypes);
				// An expansion that finds no type at all, not even NullEntity, is reported as a
				// parse error.
				if (targetEntityTypes.Count == 0)
				{
					throw new ParserException($"No concrete entities are derived from entity {source.EntityRef.Entity.FullName}");
				}
				SourceExpression sourceExpression;
				// When the only target is the entity itself, nothing is expanded, and the rebuilt
				// source passes false for the expansion flag. If the base visitor returned the
				// same instance, the original source is returned as is.
				if (targetEntityTypes[0].FullName == source.EntityRef.Entity.FullName && targetEntityTypes.Count == 1)
				{
					sourceExpression = (SourceExpression)base.Visit(source);
					if (object.ReferenceEquals(sourceExpression, source))
					{
						return source;
					}
					return new SourceExpression(sourceExpression.Expression, sourceExpression.AliasDefined ? sourceExpression.Alias : null, sourceExpression.Arguments, false, sourceExpression.EntityRef);
				}
				// Any real expansion sets Restart, which signals to the caller that this step
				// changed the statement.
				state.Restart = true;
				sourceExpression = (SourceExpression)base.Visit(source);
				if (targetEntityTypes.Count == 1 && !targetEntityTypes[0].Equals(nullEntity))
				{
					// A single concrete target replaces the entity name directly, keeping the
					// alias and arguments.
					return new SourceExpression(new EntityExpression(QualifiedName.ParseName(targetEntityTypes[0].FullName)), sourceExpression.Alias, sourceExpression.Arguments);
				}
				Dictionary<string, ProviderInfo> providerGroups = GroupByProvider(targetEntityTypes);
				// With zero or one provider group, all target types form one union chain,
				// including types that GroupByProvider dropped.
				if (providerGroups.Count <= 1)
				{
					return new SourceExpression(MakeSelectForProviderGroup(source, targetEntityTypes), sourceExpression.Alias);
				}
				// Each provider gets its own union chain of derived selects, and the chains are
				// then joined with ALL unions, so rows that repeat across entities are kept.
				List<SelectStatement> providerSelects = providerGroups.Select((KeyValuePair<string, ProviderInfo> p) => MakeSelectForProviderGroup(source, p.Value.Entities.Values)).ToList();
				SelectStatement subquery;
				IEnumerable<UnionClause> unions = from s in providerSelects.Skip(1)
					select new UnionClause(s, distinct: false);
				// If the first chain already carries unions, it is wrapped in an outer select so
				// the other providers' unions attach at the outer level. For example, with A and B
				// on p1 and C on p2, the result is SELECT SUB.cols FROM (A UNION ALL B) SUB UNION
				// ALL C.
				if (providerSelects[0].Unions.Count == 0)
				{
					subquery = providerSelects[0].ReplaceUnions(unions);
				}
				else
				{
					subquery = MakeOuterSelectForSelect(providerSelects[0], unions);
				}
				return new SourceExpression(subquery, sourceExpression.Alias);
			}
			return base.Visit(source);
		}

		/// <summary>
		/// Builds one select per type and appends each after the first with UNION ALL; the sequence
		/// must not be empty, or First throws.
		/// </summary>
		private SelectStatement MakeSelectForProviderGroup(SourceExpression source, IEnumerable<IEntityType> targetEntityTypes)
		{
			SelectStatement selectStatement = MakeSelectForDerivedEntity(targetEntityTypes.First(), source.EntityRef);
			foreach (IEntityType item in targetEntityTypes.Skip(1))
			{
				SelectStatement statement = MakeSelectForDerivedEntity(item, source.EntityRef);
				selectStatement = selectStatement.AddUnion(new UnionClause(statement, distinct: false));
			}
			return selectStatement;
		}

		/// <summary>
		/// Keys are the provider names, compared case-insensitively. Each provider is taken from
		/// the first fragment of the first partition, and types are keyed by Identity, so a
		/// repeated type is stored once.
		/// </summary>
		private Dictionary<string, ProviderInfo> GroupByProvider(IEnumerable<IEntityType> entityTypes)
		{
			Dictionary<string, ProviderInfo> providers = new Dictionary<string, ProviderInfo>(StringComparer.OrdinalIgnoreCase);
			foreach (IEntityType entityType in entityTypes)
			{
				IEntityTypeMapping map;
				// Types with no mapping are dropped.
				if (!schema.GetEntityMapping(entityType.Identity, out map))
				{
					continue;
				}
				IStorageElement storageEntityType = map.Partitions[0].MappingFragments[0].StorageEntityType;
				// Types whose provider is outside a non-empty acceptable set are dropped, as are
				// providers absent from the evaluator's server list.
				if (acceptableProviders != null && acceptableProviders.Count > 0 && !acceptableProviders.Contains(storageEntityType.ProviderName))
				{
					continue;
				}
				if (expressionEvaluator.ServerList.ContainsKey(storageEntityType.ProviderName))
				{
					if (!providers.TryGetValue(storageEntityType.ProviderName, out var value))
					{
						value = new ProviderInfo(storageEntityType.ProviderName);
						providers.Add(value.ProviderName, value);
					}
					value.IncrementRef();
					value.Entities[entityType.Identity] = entityType;
				}
			}
			return providers;
		}

		private SelectStatement MakeSelectForDerivedEntity(IEntityType targetEntityType, EntityRef entityRef)
		{
			// Adds one column for each marked function call on this EntityRef, aliased with the
			// column name generated in Visit(SelectStatement).
			IEnumerable<ColumnExpression> functionColumns = (from p in callsToBeReplaced
				where (p.Key.Parameters[0] as EntityExpression).PropertyRef.Parent == entityRef
				select new ColumnExpression(RewriteFunctionCall(p.Key, targetEntityType), p.Value.Member));
			// Every branch is built from the same EntityRef, so the property columns come out in
			// the same order in each select of the union.
			ColumnExpression[] columns = entityRef.PropertyRefs.Values.Select((PropertyRef p) => p.Property).Distinct(InheritanceAwarePropertyComparer.Default).Select((IProperty p) => GetExpressionForEntityType(targetEntityType, p))
				.Concat(functionColumns)
				.ToArray();
			// A select needs at least one column, so a typed NULL with a fresh alias is used when
			// nothing is referenced.
			if (columns.Length == 0)
			{
				columns = new ColumnExpression[1]
				{
					new ColumnExpression(new ConstantExpression(ValueType.NULL, "NULL", TypeInformation.NullType), state.MakeColumnAlias())
				};
			}
			SelectClause selectClause = new SelectClause(columns);
			// The derived entity gets no alias in FROM, which is why columns and rewritten calls
			// use bare member names.
			SourceExpression item = new SourceExpression(new EntityExpression(QualifiedName.ParseName(targetEntityType.FullName)), null);
			FromClause fromClause = new FromClause(new SourceExpression[1] { item });
			return new SelectStatement(selectClause, fromClause);
		}

		/// <summary>
		/// Wraps the subquery under a generated SUB alias, selects each inner column by its alias,
		/// and attaches the unions to the outer select.
		/// </summary>
		private SelectStatement MakeOuterSelectForSelect(SelectStatement subquery, IEnumerable<UnionClause> unions)
		{
			string alias = state.GenerateInternalAlias("SUB");
			SelectClause selectClause = new SelectClause(from c in subquery.SelectClause.Columns
				select new ColumnExpression(new EntityExpression(new QualifiedName(alias), c.Alias), "", null, null, default(TypeInformation)));
			SourceExpression item = new SourceExpression(subquery, alias, null, true, null);
			FromClause fromClause = new FromClause(new SourceExpression[1] { item });
			return new SelectStatement(selectClause, fromClause, null, null, null, unions);
		}

		private SwqlExpression RewriteFunctionCall(FunctionCallExpression functionCall, IEntityType targetEntityType)
		{
			// NullEntity has no columns, so the call becomes a NULL typed with the call's result
			// type.
			if (nullEntity.Equals(targetEntityType))
			{
				return ConstantExpression.Make(ValueType.NULL, null, functionCall.ResultType);
			}
			EntityExpression entityExpression = functionCall.Parameters[0] as EntityExpression;
			if (!entityExpression.EntityDefined)
			{
				return functionCall;
			}
			// The call is rebuilt on the bare member name, matching the unaliased FROM of the
			// derived select.
			return new FunctionCallExpression(functionCall.FunctionName, new EntityExpression(new QualifiedName(entityExpression.Member)));
		}

		private ColumnExpression GetExpressionForEntityType(IEntityType targetEntityType, IProperty property)
		{
			if (nullEntity.Equals(targetEntityType))
			{
				// For NullEntity, each property becomes a NULL typed from the property's type
				// name, aliased with the property name so the union columns line up.
				return new ColumnExpression(ConstantExpression.Make(ValueType.NULL, null, TypeHelper.GetDataType(property.TypeName)), property.Name);
			}
			return new ColumnExpression(new EntityExpression(new QualifiedName(property.Name)), "");
		}

		private void EnumerateTargetEntityTypes(EntityRef rootEntity, List<IEntityType> targetEntityTypes)
		{
			bool allPropertiesFinal = rootEntity.AllReferencedPropertiesAreFinal();
			bool hasEntityMapping = HasEntityMapping(rootEntity);
			// When every referenced property is final and the root entity is mapped, the root
			// alone can serve the query and its derived types are not visited.
			if (allPropertiesFinal && hasEntityMapping)
			{
				targetEntityTypes.Add((IEntityType)rootEntity.Entity);
			}
			else
			{
				enumerateTypesAction(rootEntity, rootEntity.Entity, targetEntityTypes);
			}
		}

		private bool HasEntityMapping(EntityRef rootEntity)
		{
			IEntityTypeMapping map;
			return schema.GetEntityMapping(rootEntity.FullName, out map);
		}

		private void EnumerateTargetEntityTypes(EntityRef entityRef, EntityType rootEntity, List<IEntityType> targetEntityTypes)
		{
			EnumerateTargetEntityTypes(rootEntity, targetEntityTypes);
		}

		private void EnumerateTargetEntityTypes(EntityType rootEntity, List<IEntityType> targetEntityTypes)
		{
			// A federated root with a non-empty provider set and a mapping is either kept alone or
			// dropped, and the walk stops there. This branch skips both the access filter and the
			// NullEntity fallback.
			if (rootEntity.IsFederated && acceptableProviders != null && acceptableProviders.Count != 0 && schema.GetEntityMapping(rootEntity.Identity, out var map))
			{
				IStorageElement storageEntityType = map.Partitions[0].MappingFragments[0].StorageEntityType;
				if (acceptableProviders.Contains(storageEntityType.ProviderName) && expressionEvaluator.ServerList.ContainsKey(storageEntityType.ProviderName))
				{
					targetEntityTypes.Add(rootEntity);
				}
				return;
			}
			if (ShouldIncludeEntityInExpansion(rootEntity))
			{
				targetEntityTypes.Add(rootEntity);
			}
			// Only derived types with the same number of arguments as the root are followed.
			foreach (EntityType item in from entity in rootEntity.GetDerivedTypes()
				where entity.Arguments.Count == rootEntity.Arguments.Count
				select entity)
			{
				// With federation disabled, a federated derived type is skipped unless it is
				// mapped and its provider's site has AlwaysIncludeEntities set.
				if (!federationSettingsProvider.FederationEnabled && item.IsFederated)
				{
					if (!schema.GetEntityMapping(item.Identity, out var derivedMap))
					{
						continue;
					}
					IStorageElement storageEntityType = derivedMap.Partitions[0].MappingFragments[0].StorageEntityType;
					if (!federationSettingsProvider.FederationEnabled && item.IsFederated)
					{
						IFederatedSiteInfo siteForProvider = siteRegistry.GetSiteForProvider(storageEntityType.ProviderName);
						if (siteForProvider == null || !siteForProvider.AlwaysIncludeEntities)
						{
							continue;
						}
					}
				}
				EnumerateTargetEntityTypes(item, targetEntityTypes);
			}
			// Types the caller cannot read are removed at every recursion level; the list is
			// shared, so each level filters the whole list.
			targetEntityTypes.RemoveAll((IEntityType e) => accessControlResolver.ResolveAccess(e, AccessControlOperations.Read) != AccessControlOperations.Read);
			// The empty check covers the whole shared list, so NullEntity is added only when
			// nothing has been collected so far.
			if (rootEntity.ShouldBeExpanded() && targetEntityTypes.Count == 0)
			{
				targetEntityTypes.Add(nullEntity);
			}
		}

		/// <summary>
		/// Types that are themselves expanded are left out in favour of their derived types. A
		/// mapped type counts only if some partition has a fragment, while an unmapped type is
		/// included.
		/// </summary>
		private bool ShouldIncludeEntityInExpansion(EntityType entityType)
		{
			if (entityType.ShouldBeExpanded())
			{
				return false;
			}
			if (schema.GetEntityMapping(entityType.Identity, out var map))
			{
				return map.Partitions.Any((IEntityMappingPartition p) => p.MappingFragments.Any());
			}
			return true;
		}
	}
}
