/*
 * Splits a query whose FROM clause joins sources from different data providers, grouping the
 * joined sources that share one provider into projected sub-queries. Process visits the statement
 * tree as a duplicating visitor. The top-level SELECT builds a join graph from its FROM source and
 * JOINs, groups nodes breadth-first into same-provider factors, wraps each factor of more than one
 * source in a new sub-query, and re-visits the remaining clauses. During that re-visit,
 * Visit(EntityExpression) rewrites references through the remap tables that sub-query creation
 * fills in. Nested SELECTs are handed to fresh instances, which receive the global remap and,
 * outside FROM sources, the parent remap.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Data.Query.LogicalQueryPlan;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// Subclasses supply the provider identity of a source, its column references, the passthrough
    /// test and the alias factory; T must be a reference type so that GetSingleOrNull can treat
    /// null as "no provider".
    /// </summary>
    internal abstract class BasePassthroughBreakdown<T> : ParseTreeDuplicator, IPreProcessorStep
        where T : class
    {
        /// <summary>
        /// Maps an original column reference to its new sub-query name and reference; filled by
        /// CreateFactorSubquerySourceExpression, read by Visit(EntityExpression), and passed to
        /// nested non-source SELECTs as their parent remap.
        /// </summary>
        private readonly Dictionary<PropertyRef, RemapInfo> _currentPropertyRefAndNameRemap = new Dictionary<PropertyRef, RemapInfo>();
        /// <summary>
        /// Non-null only while this instance is visiting its own top-level SELECT; any SELECT met
        /// while it is set is a nested query and goes to a new instance.
        /// </summary>
        private SelectStatement _currentSelect = null;
        /// <summary>
        /// True while inside a FROM or JOIN source, so sub-queries there are processed without this
        /// level's name remap.
        /// </summary>
        private bool _inSource = false;

        /// <summary>
        /// Shared by every instance created for one Process call; it records duplicate column
        /// references that must point at the first equivalent reference.
        /// </summary>
        private Dictionary<PropertyRef, PropertyRef> _globalPropertyRefRemap;
        /// <summary>
        /// Remap of the enclosing query, consulted after the current remap; null for the outermost
        /// query and for sub-queries inside sources.
        /// </summary>
        private Dictionary<PropertyRef, RemapInfo> _parentPropertyRefAndNameRemap;

        /// <summary>
        /// Used for each nested SELECT so that every query level has its own remap and
        /// _currentSelect state.
        /// </summary>
        protected abstract BasePassthroughBreakdown<T> CreateNewInstance();

        /// <summary>
        /// Columns of an entity source that a sub-query must project; also used to decide whether a
        /// factor has any projection.
        /// </summary>
        protected abstract IEnumerable<PropertyRef> GetColumnRefs(EntityRef entityRef);

        /// <summary>
        /// Returns the provider key of a source, or null when it has none; null providers never
        /// join a factor.
        /// </summary>
        protected abstract bool SourceSupportsPassthrough(SourceExpression sourceExpression, T dataSourceId, PreProcessorState state);

        protected abstract T GetDataSourceId(SourceExpression sourceExpression);

        /// <summary>
        /// When true, even a single plain entity source is wrapped in its own sub-query.
        /// </summary>
        protected abstract bool AllowSubQueryFromSingleSource(T dataSourceId);

        protected PreProcessorState State { get; private set; }

        public void CheckPreConditions(SelectStatement processedStatement) { }

        /// <summary>
        /// PostProcess runs only when the visit produced a different statement object; a disabled
        /// step returns the input itself.
        /// </summary>
        public SelectStatement Process(SelectStatement statement, PreProcessorState preProcessorState)
        {
            SelectStatement processedStatement = ProcessInternal(statement, preProcessorState, null, null);
            if (!ReferenceEquals(statement, processedStatement))
            {
                processedStatement = PostProcess(processedStatement);
            }

            return processedStatement;
        }

        protected virtual SelectStatement PostProcess(SelectStatement processedStatement)
        {
            return processedStatement;
        }

        /// <summary>
        /// Resets the per-run state before visiting; the global remap is created here only for the
        /// outermost call and is shared by recursive calls.
        /// </summary>
        private SelectStatement ProcessInternal(
            SelectStatement statement,
            PreProcessorState preProcessorState,
            Dictionary<PropertyRef, PropertyRef> globalPropertyRefRemap,
            Dictionary<PropertyRef, RemapInfo> parentPropertyRefAndNameRemap)
        {
            if (statement == null) throw new ArgumentNullException("statement");

            State = preProcessorState ?? throw new ArgumentNullException("preProcessorState");
            _globalPropertyRefRemap = globalPropertyRefRemap ?? new Dictionary<PropertyRef, PropertyRef>();
            _parentPropertyRefAndNameRemap = parentPropertyRefAndNameRemap;

            // When disabled, the statement is returned untouched and no remapping takes place.
            if (!IsDisabled)
            {
                return (SelectStatement)statement.Accept(this);
            }

            return statement;
        }

        protected virtual bool IsDisabled => PassThroughEvaluator.ForceQueryEngine;

        public void CheckPostConditions(SelectStatement processedStatement) { }

        /// <summary>
        /// Handles both the top-level query of this instance and nested queries, which are
        /// delegated.
        /// </summary>
        internal override SwqlExpression Visit(SelectStatement statement)
        {
            if (_currentSelect != null)
            {
                //Processing sub query
                var preProcessorState = State.SubQueries[statement.Tag];
                // Sub-queries that are themselves FROM sources get only the global remap, never
                // this level's name remap.
                var propertyNameRemap = _inSource ? null : _currentPropertyRefAndNameRemap;
                var breakDownInstance = CreateNewInstance();
                // The sub-query is processed with its own PreProcessorState, looked up by the
                // statement tag.
                return breakDownInstance.ProcessInternal(statement, preProcessorState, _globalPropertyRefRemap, propertyNameRemap);
            }

            _currentSelect = statement;

            try
            {
                // The first pass duplicates all clauses; nested queries are handled here, while
                // the current remap is still empty.
                statement = (SelectStatement)base.Visit(statement);

                // Only a single FROM source followed by JOINs is rebuilt; any other shape is
                // returned after the plain duplication.
                if (statement.FromClause.Sources.Count != 1) return statement;

                // Uses the join graph to help determine evaluation order, which has two starting points (aka groves)
                // - root 
                // - independent joins
                // Try as many sub queries as possible from the root, before sub queries from each independent join
                var sourceAliasMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                // Keyed by source alias, case-insensitively; each node records the aliases it
                // depends on through its ON clause and the aliases that depend on it.
                var joinGraphNodes = new Dictionary<string, JoinGraphNode>(StringComparer.OrdinalIgnoreCase);

                // The FROM sources become root nodes with no join clause.
                foreach (var source in statement.FromClause.Sources)
                {
                    var sourceAlias = source.Alias;
                    var node = new JoinGraphNode
                    {
                        Source = source,
                        DataProvider = GetDataSourceId(source),
                    };

                    joinGraphNodes.Add(sourceAlias, node);

                    // Maps the alias to itself, and every storage alias inside a sub-query source
                    // to that source alias, so ON references to inner storage still resolve.
                    AddAliasesForSource(source, sourceAliasMap);
                }

                // Join nodes are added in order, so an ON clause can only resolve to sources that
                // come before it or to the join itself; any other resolved alias throws below.
                foreach (var joinClause in statement.FromClause.Joins)
                {
                    var joinSourceAlias = joinClause.Source.Alias;
                    var joinGraphNode = new JoinGraphNode { Source = joinClause.Source, JoinClause = joinClause, DataProvider = GetDataSourceId(joinClause.Source) };
                    joinGraphNodes.Add(joinSourceAlias, joinGraphNode);

                    AddAliasesForSource(joinClause.Source, sourceAliasMap);

                    // Each entity with a property reference in the ON clause creates a dependency
                    // edge from this join to the source it names, unless it names this join
                    // itself.
                    EntityAliasCollector.Collect(joinClause.OnFragment, entity =>
                    {
                        if (entity.PropertyRef == null) return;

                        var entityFullName = entity.QualifiedEntity.FullName;
                        if (!sourceAliasMap.TryGetValue(entityFullName, out var storageAlias)) return; //Not a alias of the source

                        //Remap to the source alias in case the join clause refers to the alias of the sub select query after 2nd round of processing
                        if (storageAlias.Equals(joinSourceAlias)) return; //Self join. Skip.

                        if (!joinGraphNodes.TryGetValue(storageAlias, out var dependentOn))
                        {
                            throw new InvalidOperationException(entityFullName + " source not found in the FROM clause.");
                        }

                        joinGraphNode.DependsOn.Add(storageAlias);
                        dependentOn.Dependents.Add(joinSourceAlias);
                    });
                }

                // If All sources belong to the same data provider, don't need this optimization
                if (GetSingleOrNull(joinGraphNodes.Values.Select(node => node.DataProvider)) != null) return statement;

                // If any node depends on multiple nodes, don't need this optimization
                if (joinGraphNodes.Values.Any(node => node.DependsOn.Count > 1)) return statement;

                // Passing the root alias starts the breadth-first grouping from the FROM source.
                var newFromClause = RebuildFromClause(joinGraphNodes, statement.FromClause.Sources[0].Alias);
                if (newFromClause == null)
                {
                    //None of the factor were converted into sub queries
                    return statement;
                }

                //Apply the where clause filter correctly
                return new SelectStatement(
                    (SelectClause)statement.SelectClause.Accept(this),
                    newFromClause,
                    (WhereClause)statement.WhereClause.Accept(this),
                    (GroupByClause)statement.GroupBy.Accept(this),
                    (OrderByClause)statement.OrderBy.Accept(this),
                    statement.Unions.Select(union => (UnionClause)union.Accept(this)),
                    statement.Withs.Select(with => (WithClause)with.Accept(this)),
                    (ReturnClause)statement.Return?.Accept(this),
                    statement.Tag, statement.ResultType);
            }
            finally
            {
                // Cleared even on exceptions, so a later top-level visit of this instance is not
                // treated as a nested query.
                _currentSelect = null;
            }
        }

        /// <summary>
        /// Sets _inSource around the source visit; the flag is cleared in finally, so it does not
        /// stay set after an exception.
        /// </summary>
        internal override SwqlExpression Visit(SourceExpression source)
        {
            _inSource = true;
            try
            {
                return base.Visit(source);
            }
            finally
            {
                _inSource = false;
            }
        }

        /// <summary>
        /// Rewrites one column reference: a current or parent remap replaces both name and
        /// reference, while a global remap only swaps the reference.
        /// </summary>
        internal override SwqlExpression Visit(EntityExpression entityExpression)
        {
            var symbolicRef = entityExpression.PropertyRef;

            if (symbolicRef is SubQueryPropertyRef subQueryRef) //Sub query properties should not remap
            {
                symbolicRef = subQueryRef.TargetPropertyRef;
            }

            // Entities without a property reference, such as plain aliases, pass through
            // unchanged.
            if (symbolicRef == null) return entityExpression;

            // The current level wins over the parent level when both contain the same reference.
            if (_currentPropertyRefAndNameRemap.TryGetValue(symbolicRef, out var remap) || (_parentPropertyRefAndNameRemap != null && _parentPropertyRefAndNameRemap.TryGetValue(symbolicRef, out remap)))
            {
                entityExpression = new EntityExpression(remap.NewName, null, entityExpression.ResultType, entityExpression.ProcessingState, remap.NewPropertyRef);
            }
            else if (_globalPropertyRefRemap.TryGetValue(symbolicRef, out var newRef))
            {
                entityExpression = new EntityExpression(entityExpression, null, newRef);
            }
            return entityExpression;
        }

        /// <summary>
        /// Walks the join graph breadth-first from the root, then from each independent grove,
        /// producing one new source or join per factor; returns null when no factor became a
        /// sub-query.
        /// </summary>
        private FromClause RebuildFromClause(Dictionary<string, JoinGraphNode> nodes, string rootSourceAlias)
        {
            bool hasSubQueries = false;
            var newSources = new SourceExpression[1];
            var newJoinClauses = new List<JoinClause>();
            var workQueue = new Queue<JoinGraphNode>(nodes.Count);
            // Independent nodes are joins whose ON clause names no other source; inner joins are
            // ordered before other join types.
            var independentNodes = new LinkedList<JoinGraphNode>(nodes.Values
                .Where(n => n.JoinClause != null && n.DependsOn.Count == 0)
                .OrderBy(n => n.JoinClause.Type == JoinType.Inner ? 0 : 1)); //Maximize group by optimization by processing independent nodes that are inner join first

            workQueue.Enqueue(nodes[rootSourceAlias]);
            var factorNodes = new List<JoinGraphNode>(nodes.Count);
            while (workQueue.Count > 0)
            {
                var currentNode = workQueue.Dequeue();

                factorNodes.Clear();
                // The current node is always added first, so factorNodes[0] is the node that was
                // dequeued.
                CollectFactorNodes(currentNode, nodes, independentNodes, factorNodes, workQueue, true);
                // Factored independent nodes are removed so they are not started again as a grove.
                factorNodes.ForEach(n => independentNodes.Remove(n));

                // For example, with root A on provider P, inner-joined B on P and C on provider Q,
                // the root factor is {A, B} and becomes a sub-query, while C stays a plain join.
                bool needsQueryDecomposition = factorNodes.Count > 1;
                // A lone sub-select source is never wrapped again; a lone entity source is wrapped
                // only when the provider allows it, or when it has its own WHERE filter and
                // something to project.
                if (!needsQueryDecomposition && currentNode.Source.Expression.ExpressionKind != ExpressionKind.Select)
                {
                    needsQueryDecomposition = AllowSubQueryFromSingleSource(currentNode.DataProvider);
                    if (!needsQueryDecomposition)
                    {
                        needsQueryDecomposition = HasWhereClausePiece(currentNode) && HasProjection(factorNodes); // In case a filter is present but no projections, converting to a sub query would incur extra cost.
                    }
                }

                SourceExpression newSource;
                if (needsQueryDecomposition)
                {
                    //Might be necessary if a where clause condition cannot be remapped, e.g. UDF(e)
                    newSource = CreateFactorSubquerySourceExpression(factorNodes);
                    hasSubQueries = true;
                }
                else
                {
                    newSource = factorNodes[0].Source;
                }

                // The first factor, which is the root's, becomes the single FROM source; every
                // later factor becomes a join.
                if (newSources[0] == null)
                {
                    newSources[0] = newSource;
                }
                else
                {
                    // A later factor keeps the join type of its first node, and its ON clause is
                    // visited so its references follow the remap.
                    var joinClause = factorNodes[0].JoinClause;
                    var onExpression = joinClause.OnFragment.Accept(this);
                    newJoinClauses.Add(new JoinClause(newSource, joinClause.Type, onExpression));
                }

                // Groves are started only after the current one is fully drained, so each
                // independent join is handled after everything reachable from the root.
                if (workQueue.Count == 0 && independentNodes.Count > 0)
                {
                    //Process any independent grove
                    workQueue.Enqueue(independentNodes.First.Value);
                    independentNodes.RemoveFirst();
                }
            }

            return hasSubQueries ? new FromClause(newSources, newJoinClauses) : null;
        }

        /// <summary>
        /// True when any factor projects something: the SELECT columns of a sub-select source, or
        /// the column references of an entity source.
        /// </summary>
        private bool HasProjection(List<JoinGraphNode> factorNodes)
        {
            // Any source kind other than Entity is cast to SelectStatement.
            return factorNodes.Any(n => n.Source.Expression.ExpressionKind != ExpressionKind.Entity ? ((SelectStatement)n.Source.Expression).SelectClause.Columns.Any() :  GetColumnRefs(n.Source.EntityRef).Any());
        }

        /// <summary>
        /// True when part of the current WHERE clause refers only to this source; the last argument
        /// is false for a non-inner join.
        /// </summary>
        private bool HasWhereClausePiece(JoinGraphNode node)
        {
            var isOuterSource = node.JoinClause != null && node.JoinClause.Type != JoinType.Inner;
            var whereExpression = ExclusiveExpressionFinder.GetExclusiveExpression(State, _currentSelect.WhereClause.Expression, node.Source.Alias, null, null, !isOuterSource).Exclusive;
            return whereExpression != null;
        }

        /// <summary>
        /// Adds currentNode, then recurses into every dependent or independent candidate that may
        /// share its factor; candidates that cannot join and still have dependencies are queued for
        /// their own factor.
        /// </summary>
        private void CollectFactorNodes(
            JoinGraphNode currentNode,
            Dictionary<string, JoinGraphNode> nodes,
            IEnumerable<JoinGraphNode> independentNodes,
            List<JoinGraphNode> factorNodes,
            Queue<JoinGraphNode> inspectionQueue,
            bool firstInChain)
        {
            factorNodes.Add(currentNode);

            // A node without a provider never pulls in others, but its dependents are still
            // queued.
            bool currentSupportsPassthrough = currentNode.DataProvider != null && SourceSupportsPassthrough(currentNode);
            var dependentNodes = currentNode.Dependents.Select(dependentAlias => nodes[dependentAlias]);

            // Only the first level sees independent nodes; deeper recursion passes an empty list.
            foreach (var dependent in dependentNodes.Concat(independentNodes))
            {
                // Outer join handling gets complicated. The inner source of an outer join is not safe to factor.

                if (currentSupportsPassthrough &&
                    (firstInChain 
                      ? currentNode.JoinClause == null || currentNode.JoinClause.Type == JoinType.Inner
                      : dependent.JoinClause.Type == JoinType.Left) &&
                    currentNode.DataProvider.Equals(dependent.DataProvider) &&
                    SourceSupportsPassthrough(dependent))
                {
                    CollectFactorNodes(dependent, nodes, Enumerable.Empty<JoinGraphNode>(), factorNodes, inspectionQueue, false);
                }
                else if (dependent.DependsOn.Count > 0)
                {
                    // Independent candidates are not queued here; they stay in the independent
                    // list for later groves.
                    inspectionQueue.Enqueue(dependent);
                }
            }
        }

        /// <summary>
        /// A node with no provider fails without calling the subclass test.
        /// </summary>
        private bool SourceSupportsPassthrough(JoinGraphNode node)
        {
            if (node.DataProvider == null) return false;

            return SourceSupportsPassthrough(node.Source, node.DataProvider, State);
        }

        /// <summary>
        /// Builds a SELECT that projects every column of the factor's sources under fresh aliases,
        /// records how old references map to the new columns, and moves the factor's storage and
        /// sub-query state into a new sub-query state.
        /// </summary>
        private SourceExpression CreateFactorSubquerySourceExpression(IEnumerable<JoinGraphNode> factorNodes)
        {
            var columns = new List<ColumnExpression>();
            var newSources = new SourceExpression[1];
            var newJoinClauses = new List<JoinClause>();

            // Outer alias of the new derived table; column references are rewritten to this alias.
            var subQueryAlias = MakeNewSubQueryAlias();
            // The generated internal alias also serves as the tag of the new SELECT and keys its
            // sub-query state.
            var storageAlias = State.GenerateInternalAlias(string.Empty);
            var subQueryState = State.MakeSubQueryState(storageAlias, true);
            subQueryState.RootEntity = State.RootEntity;

            foreach (var factorNode in factorNodes)
            {
                // The first factor node, the one dequeued, becomes the FROM source; the others
                // keep their original join clauses unchanged.
                if (newSources[0] == null)
                {
                    newSources[0] = factorNode.Source;
                }
                else
                {
                    newJoinClauses.Add(factorNode.JoinClause);
                }

                if (factorNode.Source.Expression.ExpressionKind == ExpressionKind.Entity)
                {
                    var entityRef = factorNode.Source.EntityRef;
                    // References that are equal under the symbolic comparer share one projected
                    // column.
                    var added = new Dictionary<PropertyRef, RemapInfo>(SymbolicPropertyRefComparer.Instance);
                    foreach (var columnRef in GetColumnRefs(entityRef))
                    {
                        if (!added.TryGetValue(columnRef, out var remap))
                        {
                            var column = CreateSubqueryColumnExpression(columnRef, subQueryState.MakeColumnAlias());
                            columns.Add(column);
                            remap = new RemapInfo
                            {
                                NewName = new QualifiedName(subQueryAlias, column.Alias),
                                NewPropertyRef = columnRef
                            };
                            added.Add(columnRef, remap);
                        }
                        else
                        {
                            // A duplicate reference is redirected globally to the first equivalent
                            // reference; Dictionary.Add throws if that exact reference was already
                            // recorded.
                            _globalPropertyRefRemap.Add(columnRef, remap.NewPropertyRef);
                        }

                        // The first remap recorded for a reference wins in the current level.
                        if (!_currentPropertyRefAndNameRemap.ContainsKey(columnRef)) _currentPropertyRefAndNameRemap.Add(columnRef, remap);
                    }
                }
                else
                {
                    // A sub-select source is re-projected column by column through its own alias;
                    // Add throws if a column's reference is already in the current remap.
                    foreach (var columnExpression in ((SelectStatement) factorNode.Source.Expression).SelectClause.Columns)
                    {
                        var newColumn = CreateSubqueryColumnExpression(factorNode.Source.Alias, columnExpression.Alias, columnExpression.PropertyRef, subQueryState.MakeColumnAlias());
                        columns.Add(newColumn);

                        var remapInfo = new RemapInfo
                        {
                            NewName = new QualifiedName(subQueryAlias, newColumn.Alias),
                            NewPropertyRef = columnExpression.PropertyRef
                        };

                        // Since we can't evaluate the derived table tuple (col1, col2)  in this method, we must track all columns available. The derived table's columns may not actually be used, but they are safe to track.
                        _currentPropertyRefAndNameRemap.Add(columnExpression.PropertyRef, remapInfo);                        
                    } 
                }

                // Storage owned by the factor's alias moves to the new sub-query state and is
                // removed from the outer state.
                if (State.Storage.TryGetValue(factorNode.Source.Alias, out var storageReference))
                {
                    subQueryState.Storage.Add(factorNode.Source.Alias, storageReference);
                    State.Storage.Remove(factorNode.Source.Alias);
                }

                // The state of a nested sub-select moves in the same way, so the outer state no
                // longer lists it by its tag.
                if (factorNode.Source.Expression is SelectStatement selectExpression && State.SubQueries.TryGetValue(selectExpression.Tag, out var subQueriesByTag))
                {
                    State.SubQueries.Remove(selectExpression.Tag);
                    subQueryState.SubQueries.Add(selectExpression.Tag, subQueriesByTag);
                }
            }

            // The new SELECT has only SELECT and FROM clauses; WHERE, GROUP BY and the other
            // clauses stay on the outer query.
            var projectedSubQuery = new SelectStatement(new SelectClause(columns), new FromClause(newSources, newJoinClauses), null, null, null, null, null, null, storageAlias);

            return new SourceExpression(projectedSubQuery, subQueryAlias, null);
        }

        /// <summary>
        /// Overridable alias factory for the outer name of each new sub-query.
        /// </summary>
        protected virtual string MakeNewSubQueryAlias()
        {
            return State.MakeStorageAlias();
        }

        /// <summary>
        /// Projects the property under its parent entity's alias and property name.
        /// </summary>
        private ColumnExpression CreateSubqueryColumnExpression(PropertyRef columnRef, string alias)
        {
            return CreateSubqueryColumnExpression(columnRef.Parent.Alias, columnRef.Property.Name, columnRef, alias);
        }

        private ColumnExpression CreateSubqueryColumnExpression(string entity, string member, PropertyRef columnRef, string alias)
        {
            return new ColumnExpression(new EntityExpression(new QualifiedName(entity), member, columnRef.Type, null, columnRef), alias, columnRef, null, columnRef.Type);
        }

        /// <summary>
        /// Dictionary.Add throws if the same alias, case-insensitively, is added twice across all
        /// sources.
        /// </summary>
        private void AddAliasesForSource(SourceExpression sourceExpression, Dictionary<string, string> storageToSourceAliasMap)
        {
            storageToSourceAliasMap.Add(sourceExpression.Alias, sourceExpression.Alias);

            if (sourceExpression.Expression is SelectStatement selectStatement)
            {
                foreach (var storageAlias in GetStorageAliasesForSource(State.SubQueries[selectStatement.Tag]))
                {
                    storageToSourceAliasMap.Add(storageAlias, sourceExpression.Alias);
                }
            }
        }

        /// <summary>
        /// Recursively gathers the storage keys of a state and of all its nested sub-query states.
        /// </summary>
        private static IEnumerable<string> GetStorageAliasesForSource(PreProcessorState state)
        {
            return state.Storage.Keys.Concat(state.SubQueries.Values.SelectMany(GetStorageAliasesForSource));
        }

        /// <summary>
        /// Returns the only distinct element, or null when the list is empty, has more than one
        /// distinct element, or contains null; for example [A, A] gives A, while [A, B] and [A,
        /// null] give null.
        /// </summary>
        internal static TElement GetSingleOrNull<TElement>(IEnumerable<TElement> list) where TElement : class
        {
            TElement single = null;
            // Distinct uses default equality for TElement.
            foreach (var item in list.Distinct())
            {
                if (item == null)
                {
                    return (null);
                }

                if (single != null)
                {
                    return null;
                }

                single = item;
            }

            return single;
        }

        /// <summary>
        /// One source in the join graph; the edges are stored as alias sets, so repeated ON
        /// references add only one edge.
        /// </summary>
        private class JoinGraphNode
        {
            public SourceExpression Source;
            public JoinClause JoinClause;
            public T DataProvider;
            public readonly HashSet<string> DependsOn = new HashSet<string>();
            public readonly HashSet<string> Dependents = new HashSet<string>();
        }

        /// <summary>
        /// Calls the callback for every entity expression found inside the visited fragment.
        /// </summary>
        private class EntityAliasCollector : DefaultSwqlExpressionVisitor
        {
            private readonly Action<EntityExpression> collector;

            private EntityAliasCollector(Action<EntityExpression> collector)
            {
                this.collector = collector;
            }

            public static void Collect(SwqlExpression scope, Action<EntityExpression> collector)
            {
                scope.Accept(new EntityAliasCollector(collector));
            }

            internal override void Visit(EntityExpression entity)
            {
                collector(entity);
            }
        }

        /// <summary>
        /// Target of a column remap: the qualified name to emit and the property reference to
        /// attach.
        /// </summary>
        private class RemapInfo
        {
            public QualifiedName NewName;
            public PropertyRef NewPropertyRef;
        }
    }
}
