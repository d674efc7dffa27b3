/*
 * Works out, for each entity source of a select statement, which server providers must be queried,
 * using the InstanceSiteId constraints in its WHERE clause and JOIN ON fragments. The top-level
 * Visit(SelectStatement) ANDs those constraints and passes them to the
 * FederationExpressionEvaluator. It then writes one provider-name set per non-subquery source into
 * the PreProcessorState's ParticipatingProviders, and can turn QueryPlanCacheable off. Each nested
 * select is handed to a fresh inspector with its own sub-state. The inspectors are chained through
 * ParticipatingProvidersMapStack layers, so an inner statement can inherit narrowed providers from
 * its parent. Finally, InstanceSiteId properties compared for equality are aligned to the
 * intersection of their provider sets.
 */
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// Visitor for federated providers. Collects InstanceSiteId property constraints in supplied AST
    /// and uses them to determine the participating providers.
    /// </summary>
    internal class FederationSiteInspector : ParseTreeDuplicator, IPreProcessorStep
    {
        /// <summary>
        /// Evaluates the aggregated site filter and supplies the default provider-name sets (all
        /// server providers, or the always-included ones).
        /// </summary>
        private readonly FederationExpressionEvaluator expressionEvaluator;
        /// <summary>
        /// FederationEnabled chooses between evaluating the filter and falling back to the default
        /// provider sets.
        /// </summary>
        private readonly IFederationSettingsProvider federationSettingsProvider;
        /// <summary>
        /// The statement that encloses the one this inspector processes; it is null for the
        /// inspector built by the public constructor. It is used for union branches and when
        /// inheriting providers from the parent.
        /// </summary>
        private readonly SelectStatement outerSelectStatement;
        /// <summary>
        /// The layer for the statement being processed. Its Parent is the enclosing statement's
        /// layer, so lookups can walk outward.
        /// </summary>
        private ParticipatingProvidersMapStack participatingProvidersMap;
        /// <summary>
        /// The source in the outer statement whose select this inspector processes. It is null at
        /// the top level and for subqueries outside the FROM clause.
        /// </summary>
        private SourceExpression enclosingSourceExpression;

        /// <summary>
        /// Non-null while this inspector's own statement is being visited, so any SelectStatement
        /// reached meanwhile is nested.
        /// </summary>
        private SelectStatement currentStatement;
        /// <summary>
        /// Non-null while inside a FROM source, so a select met there is treated as a derived
        /// table.
        /// </summary>
        private SourceExpression currentSource;
        private bool processingUnion;

        /// <summary>
        /// The state of the processed statement. Its ParticipatingProviders dictionary is the same
        /// object the map layer writes into, so changes through either one are seen by both.
        /// </summary>
        private PreProcessorState state;

        /// <summary>
        /// Used for the top-level statement; it leaves outerSelectStatement null.
        /// </summary>
        public FederationSiteInspector(FederationExpressionEvaluator expressionEvaluator,
            IFederationSettingsProvider federationSettingsProvider)
        {
            this.expressionEvaluator = expressionEvaluator;
            this.federationSettingsProvider = federationSettingsProvider;
        }

        /// <summary>
        /// Used only for nested statements, so the new inspector knows its enclosing statement.
        /// </summary>
        private FederationSiteInspector(FederationExpressionEvaluator expressionEvaluator,
            IFederationSettingsProvider federationSettingsProvider,
            SelectStatement outerSelectStatement)
            : this(expressionEvaluator, federationSettingsProvider)
        {
            this.outerSelectStatement = outerSelectStatement;
        }

        /// <summary>
        /// Performs no checks.
        /// </summary>
        public void CheckPreConditions(SelectStatement processedStatement)
        {
        }

        /// <summary>
        /// Performs no checks.
        /// </summary>
        public void CheckPostConditions(SelectStatement processedStatement)
        {
        }

        /// <summary>
        /// Processes the top-level statement with no parent layer and no enclosing source.
        /// </summary>
        public SelectStatement Process(SelectStatement statement, PreProcessorState preProcessorState)
        {
            return ProcessInternal(statement, preProcessorState, null, null);
        }

        /// <summary>
        /// Sets the fields that Visit reads before starting the traversal. Each call stacks a new
        /// layer on the outer one, and that layer wraps the given state's ParticipatingProviders
        /// dictionary.
        /// </summary>
        private SelectStatement ProcessInternal(SelectStatement statement, 
                                                PreProcessorState preProcessorState, 
                                                ParticipatingProvidersMapStack outerParticipatingProvidersMap, 
                                                SourceExpression enclosingSourceExpression)
        {
            state = preProcessorState;
            participatingProvidersMap = new ParticipatingProvidersMapStack(outerParticipatingProvidersMap,
                                                                           state.ParticipatingProviders);
            this.enclosingSourceExpression = enclosingSourceExpression;
            return (SelectStatement) statement.Accept(this);
        }

        internal override SwqlExpression Visit(SelectStatement statement)
        {
            // Visiting SelectStatement means embedded subquery, which was pre-processed
            // by ProcessSubqueries method or a sub select within a source where
            // it was handled in Visit(source)
            if (currentStatement != null)
            {
                SelectStatement outerStatement;
                ParticipatingProvidersMapStack outerMap;
                SourceExpression parentSource;
                // Chooses the parent context of the nested statement.
                if (currentSource != null)
                {
                    // distributed subquery in the FROM clause
                    outerStatement = currentStatement;
                    // A derived table's parent is the statement being visited, with its layer and
                    // the source that holds the subquery.
                    outerMap = participatingProvidersMap;
                    parentSource = currentSource;
                }
                else
                {
                    // A union branch is treated as a sibling of the current statement: it gets
                    // this inspector's own parent layer, outer statement and enclosing source. Any
                    // other subquery gets the current statement and no enclosing source, so
                    // ApplyParticipatingProvidersFromParent does nothing for it.
                    outerMap = processingUnion ? participatingProvidersMap.Parent : participatingProvidersMap;
                    outerStatement = processingUnion ? outerSelectStatement : currentStatement;
                    parentSource = processingUnion ? enclosingSourceExpression : null;
                }
                var inspector = new FederationSiteInspector(expressionEvaluator,federationSettingsProvider,outerStatement);
                // The nested statement's state is looked up by its Tag, so it must have been
                // registered in SubQueries beforehand.
                var subQueryState = state.SubQueries[statement.Tag];
                inspector.ProcessInternal(statement,
                                          subQueryState, 
                                          outerMap,
                                          parentSource);
                // The nested inspector's output is discarded and the node is returned unchanged.
                // Its effect lives in the sub-state's ParticipatingProviders.
                return statement;
            }

            // remove outdated data in case we revisit expressions in UnionClauses
            currentStatement = statement;
            try
            {
                // Cleared in place, so the map layer built on this same dictionary also starts
                // empty.
                state.ParticipatingProviders.Clear();

                // join with AND all InstanceSiteId constraints in the query statement
                SwqlExpression expression = AggregateSiteFilterExpressionForCurrentStatement();

                // The evaluator is only consulted when federation is on and at least one
                // constraint exists.
                if (federationSettingsProvider.FederationEnabled && expression != null)
                {
                    // evaluate server constraints to see which searches can be cut
                    var result = expressionEvaluator.EvaluateExpressionForProviders(expression,
                                                                                    state.Sources,
                                                                                    SymbolicPropertyRefComparer
                                                                                        .Instance);

                    // Replaces this layer's subquery-property provider sets with those from the
                    // evaluation.
                    participatingProvidersMap.SetSubQueryProviders(result.SubQueryPropertyProviders);
                    foreach (EntityRef source in state.Sources)
                    {
                        // Subquery sources get no entry here; their providers are tracked per
                        // property through the subquery provider map.
                        if (!(source is SubqueryEntityRef))
                        {
                            HashSet<string> participatingProviderNames;
                            // If no result, or no entry, was produced for a source, no restriction
                            // was derived for it, and it gets every server provider.
                            if (result.EntityRefProviders == null ||
                                !result.EntityRefProviders.TryGetValue(source, out participatingProviderNames))
                            {
                                participatingProviderNames = expressionEvaluator.ServerProviderNames;
                            }
                            state.ParticipatingProviders.Add(source, participatingProviderNames);
                        }
                    }
                    // Cacheability can only be lowered here: once false, it stays false.
                    if (state.QueryPlanCacheable)
                    {
                        state.QueryPlanCacheable = result.QueryPlanCacheable;
                    }
                }
                else
                {
                    // With no constraints, or with federation off, every non-subquery source gets
                    // the same default set. That is all server providers when federated, otherwise
                    // only the always-included ones.
                    foreach (EntityRef source in state.Sources)
                    {
                        if (!(source is SubqueryEntityRef))
                        {
                            HashSet<string> participatingProviderNames = federationSettingsProvider.FederationEnabled
                                                                             ? expressionEvaluator.ServerProviderNames
                                                                             : expressionEvaluator.
                                                                                   AlwaysIncludeServerProviderNames;
                            state.ParticipatingProviders.Add(source, participatingProviderNames);
                        }
                    }
                }

                // Recognize ParentID provider and any other providers the (inner subquery) source could be unaware of.
                participatingProvidersMap.ApplyParticipatingProvidersFromParent(outerSelectStatement,
                                                                                enclosingSourceExpression, statement);

                // align groups of InstanceSiteIds using the most restrictive criteria
                var equalityGroups = CollectInstanceSiteEqualityGroups(expression);
                // Groups come from the same aggregated expression; with no expression the list is
                // empty and nothing is aligned.
                foreach (var propertyRefGroup in equalityGroups)
                    AlignGroupParticipatingProviders(propertyRefGroup);

                // The base visit descends into the clauses. Nested selects met there take the
                // branch above, with currentSource and processingUnion set by the overrides below.
                return base.Visit(statement);
            }
            finally
            {
                // Cleared even when visiting throws, so a later visit is not mistaken for a nested
                // statement.
                currentStatement = null;
            }
        }

        /// <summary>
        /// Builds the AND of the WHERE expression and every join's ON fragment, and returns null
        /// when none contributes. For example, WHERE E.X = 1 plus an inner join ON B.InstanceSiteId
        /// = E.InstanceSiteId gives And(ON fragment, WHERE expression).
        /// </summary>
        private SwqlExpression AggregateSiteFilterExpressionForCurrentStatement()
        {
            SwqlExpression aggregatedExpression = currentStatement.WhereClause.IsDefined
                                                      ? currentStatement.WhereClause.Expression
                                                      : null;

            foreach (JoinClause join in currentStatement.FromClause.Joins)
            {
                SwqlExpression filterExpression = join.OnFragment;
                // For outer joins, only the InstanceSiteId constraints on the joined source itself
                // are kept by the reducer.
                if (join.Type != JoinType.Inner)
                {
                    // Only inner joins are commutative and therefore
                    // we don't reduce the expression for such cases as it may result
                    // in incorrect results - e.g. InstanceSiteId is NULL in one of the inspected entities.
                    filterExpression = InstanceSiteIdExpressionReducer.Reduce(
                        filterExpression, pRef => ReferenceEquals(pRef.Parent, join.Source.EntityRef), true);
                    if (filterExpression == null)
                    {
                        // no instanceSiteId filter at all -> optimizer will reject the query!
                        continue;
                    }
                }
                // Each new fragment goes on the left, so the last join ends up outermost in the
                // tree.
                aggregatedExpression = aggregatedExpression != null
                                           ? new BinaryExpression(ExpressionKind.And,
                                                                  filterExpression, aggregatedExpression)
                                           : filterExpression;
            }
            return aggregatedExpression;
        }

        internal override SwqlExpression Visit(SourceExpression source)
        {
            // Marks that a select met below is a FROM-clause derived table.
            currentSource = source;
            try
            {
                return base.Visit(source);
            }
            finally
            {
                // Reset after each source, so a subquery elsewhere, such as in WHERE, is not taken
                // as a derived table.
                currentSource = null;
            }
        }

        internal override SwqlExpression Visit(UnionClause unionClause)
        {
            // Marks union branches so nested-statement handling links them to this inspector's
            // parent context.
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

        /// <summary>
        /// Uses superset of values of components to:
        /// a) set it up for propertyRefs that had none, or
        /// b) make intersection with all components and assign it to all components.
        /// </summary>
        private void AlignGroupParticipatingProviders(HashSet<PropertyRef> equalityGroup)
        {
            var items = new List<PropertyRef>(equalityGroup.Count);
            HashSet<string> superSet = null;
            foreach (PropertyRef propertyRef in equalityGroup)
            {
                HashSet<string> providers;
                if (participatingProvidersMap.TryGetProviders(propertyRef, out providers))
                {
                    items.Add(propertyRef);
                }
                else if (state.Sources.Any(s => propertyRef.Parent.Equals(s)))
                {
                    // This member has no providers yet; it receives the result but does not narrow
                    // it.
                    items.Add(propertyRef);
                    continue;
                }
                else
                {
                    // go up the hierarchy and find the parents' requirements
                    var inspected = participatingProvidersMap.Parent;
                    // Walks outward through the parent layers until one knows this member.
                    while (
                        inspected != null &&
                        !inspected.TryGetProviders(propertyRef, out providers)
                        )
                        inspected = inspected.Parent;

                    if (inspected == null)
                    {
                        // unrecognized -> go to next
                        continue;
                    }
                }

                if (superSet == null)
                {
                    // Copies the set with its comparer, so intersecting does not change the
                    // member's own set.
                    superSet = new HashSet<string>(providers, providers.Comparer);
                }
                else
                {
                    superSet.IntersectWith(providers);
                }
            }

            // When no member had providers, nothing changes. Otherwise all receivers share the
            // same set instance.
            if (superSet != null)
            {
                foreach (var item in items)
                    participatingProvidersMap.SetProviders(item, superSet);
            }
        }

        /// <summary>
        /// Groups InstanceSiteId properties that are compared for equality across AND-connected
        /// terms, keyed by SymbolicPropertyRefComparer. A pair joins the group holding its left
        /// side, else the group holding its right side, else a new group. Example: A = B AND B = C
        /// gives one group {A, B, C}.
        /// </summary>
        private static List<HashSet<PropertyRef>> CollectInstanceSiteEqualityGroups(SwqlExpression expression)
        {
            var groups = new List<HashSet<PropertyRef>>();
            var map = new Dictionary<PropertyRef, HashSet<PropertyRef>>(SymbolicPropertyRefComparer.Instance);
            if (expression != null)
            {
                CollectEqualityPropertyPairs(expression,
                                             (lhs, rhs) =>
                                             {
                                                 PropertyRef lhsPropertyRef = lhs.PropertyRef;
                                                 PropertyRef rhsPropertyRef = rhs.PropertyRef;
                                                 if (IsInstanceSiteIdProperty(lhsPropertyRef) && IsInstanceSiteIdProperty(rhsPropertyRef))
                                                 {
                                                     HashSet<PropertyRef> propertyRefs;
                                                     if (!map.TryGetValue(lhsPropertyRef, out propertyRefs) &&
                                                         !map.TryGetValue(rhsPropertyRef, out propertyRefs))
                                                     {
                                                         propertyRefs = new HashSet<PropertyRef>();
                                                         groups.Add(propertyRefs);
                                                     }
                                                     propertyRefs.Add(lhsPropertyRef);
                                                     propertyRefs.Add(rhsPropertyRef);
                                                     map[lhsPropertyRef] = propertyRefs;
                                                     map[rhsPropertyRef] = propertyRefs;
                                                 }
                                             });
            }

            return groups;
        }

        /// <summary>
        /// Every subquery property counts as a site id here. Other properties count only when named
        /// InstanceSiteId, ignoring case.
        /// </summary>
        private static bool IsInstanceSiteIdProperty(PropertyRef propertyRef)
        {
            if (propertyRef == null)
            {
                return false;
            }
            if (propertyRef is SubQueryPropertyRef)
            {
                return true;
            }
            IProperty property = propertyRef.Property;
            return property != null && "InstanceSiteId".Equals(property.Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Only AND nodes are descended. Equalities under OR or NOT, and equalities whose sides are
        /// not both entity expressions (for example, a comparison with a constant), are never
        /// collected.
        /// </summary>
        private static void CollectEqualityPropertyPairs(SwqlExpression expression, Action<EntityExpression, EntityExpression> collector)
        {
            var binaryExpression = expression as BinaryExpression;
            if (binaryExpression != null)
            {
                switch (binaryExpression.ExpressionKind)
                {
                    case ExpressionKind.And:
                        CollectEqualityPropertyPairs(binaryExpression.Left, collector);
                        CollectEqualityPropertyPairs(binaryExpression.Right, collector);
                        break;
                    case ExpressionKind.Equal:
                        var lhs = binaryExpression.Left as EntityExpression;
                        if (lhs != null)
                        {
                            var rhs = binaryExpression.Right as EntityExpression;
                            if (rhs != null)
                            {
                                collector(lhs, rhs);
                            }
                        }
                        break;
                }
            }
        }

        #region ParticipatingProvidersMapStack

        /// <summary>
        /// One layer per statement. Entity providers are keyed by entity reference and backed by
        /// the state's dictionary; subquery column providers are keyed by property reference.
        /// </summary>
        private class ParticipatingProvidersMapStack
        {
            private readonly Dictionary<EntityRef, HashSet<string>> _entityProviders;
            /// <summary>
            /// Null until a result is assigned or the first subquery property is set.
            /// </summary>
            private Dictionary<PropertyRef, HashSet<string>> _subQueryProviders;

            public ParticipatingProvidersMapStack(ParticipatingProvidersMapStack parent,
                                                  Dictionary<EntityRef, HashSet<string>> entityProviders)
            {
                Parent = parent;
                _entityProviders = entityProviders;
            }

            public ParticipatingProvidersMapStack Parent { get; private set; }

            /// <summary>
            /// The subquery map is checked first; otherwise the lookup uses the property's parent
            /// entity.
            /// </summary>
            public bool TryGetProviders(PropertyRef propertyRef, out HashSet<string> providers)
            {
                return (_subQueryProviders != null && _subQueryProviders.TryGetValue(propertyRef, out providers)) ||
                       _entityProviders.TryGetValue(propertyRef.Parent, out providers);
            }

            /// <summary>
            /// Stores the given dictionary itself, not a copy.
            /// </summary>
            public void SetSubQueryProviders(Dictionary<PropertyRef, HashSet<string>> newSubQueryProviders)
            {
                _subQueryProviders = newSubQueryProviders;
            }

            /// <summary>
            /// Subquery properties are stored per property. Other properties are stored per parent
            /// entity, so setting one property narrows every property of that entity.
            /// </summary>
            public void SetProviders(PropertyRef propertyRef, HashSet<string> providers)
            {
                if (propertyRef is SubQueryPropertyRef)
                {
                    if (_subQueryProviders == null)
                    {
                        _subQueryProviders = new Dictionary<PropertyRef, HashSet<string>>(SymbolicPropertyRefComparer.Instance);
                    }
                    _subQueryProviders[propertyRef] = providers;
                }
                else
                {
                    _entityProviders[propertyRef.Parent] = providers;
                }
            }

            /// <summary>
            /// For a derived table or union branch, narrows this layer using the parent's providers
            /// for the enclosing source's columns. Columns are matched by position: the alias is
            /// found in the enclosing select, and the same index is read from the target select.
            /// Example: the parent limits column Site to {P1}, and the target column at that index
            /// is E.InstanceSiteId with {P1,P2}, so E gets {P1}.
            /// </summary>
            public void ApplyParticipatingProvidersFromParent(SelectStatement outerStatement,
                                                              SourceExpression enclosingSourceExpression,
                                                              SelectStatement targetStatement)
            {
                if (Parent == null || outerStatement == null || targetStatement == null ||
                    enclosingSourceExpression == null ||
                    Parent._subQueryProviders == null)
                {
                    return;
                }
                foreach (var keyValuePair in Parent._subQueryProviders)
                {
                    var subQueryRef = keyValuePair.Key as SubQueryPropertyRef;
                    if (subQueryRef != null && ReferenceEquals(subQueryRef.Parent, enclosingSourceExpression.EntityRef))
                    {
                        // The enclosing source's expression is assumed to be a SelectStatement; a
                        // missing alias gives -1 and the entry is skipped.
                        int index = ((SelectStatement) enclosingSourceExpression.Expression).SelectClause.IndexOf(
                            subQueryRef.TargetPropertyRef.Alias);
                        if (index >= 0)
                        {
                            PropertyRef targetPropertyRef = targetStatement.SelectClause.Columns[index].PropertyRef;
                            // Property kinds other than conceptual properties and subquery
                            // properties are left alone.
                            switch (targetPropertyRef.Kind)
                            {
                                case PropertyRefKind.ConceptualProperty:
                                    if (targetPropertyRef.Property.Name.Equals("InstanceSiteId",
                                                                               StringComparison.OrdinalIgnoreCase))
                                    {
                                        HashSet<string> entityProviders;
                                        if (_entityProviders.TryGetValue(targetPropertyRef.Parent, out entityProviders))
                                        {
                                            // Copied before intersecting, so the set held
                                            // elsewhere stays unchanged.
                                            entityProviders = new HashSet<string>(entityProviders, entityProviders.Comparer);
                                            entityProviders.IntersectWith(keyValuePair.Value);
                                        }
                                        else
                                        {
                                            // With no existing entry, the parent's set object is
                                            // stored directly and shared.
                                            entityProviders = keyValuePair.Value;
                                        }
                                        _entityProviders[targetPropertyRef.Parent] = entityProviders;
                                    }
                                    break;
                                case PropertyRefKind.SubQuery:
                                    HashSet<string> subQueryProviders;
                                    if (_subQueryProviders != null &&
                                        _subQueryProviders.TryGetValue(targetPropertyRef, out subQueryProviders))
                                    {
                                        // Copied before intersecting, so the set held elsewhere
                                        // stays unchanged.
                                        subQueryProviders = new HashSet<string>(subQueryProviders, subQueryProviders.Comparer);
                                        subQueryProviders.IntersectWith(keyValuePair.Value);
                                    }
                                    else
                                    {
                                        subQueryProviders = keyValuePair.Value;
                                    }
                                    if (_subQueryProviders == null)
                                    {
                                        _subQueryProviders = new Dictionary<PropertyRef, HashSet<string>>(SymbolicPropertyRefComparer.Instance);
                                    }
                                    _subQueryProviders[targetPropertyRef] = subQueryProviders;
                                    break;
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
