/*
 * Expands WITH FILTER ON clauses of a SWQL SELECT into extra WHERE conditions, as one
 * pre-processor step. Process sets a root FilterProcessingContext. Each visited SELECT then pushes
 * a context holding the inherited filters plus its own, expands its nested parts first, and then
 * ANDs a path-adjusted copy of each matching filter condition into its own WHERE clause. When the
 * SELECT has joins, a matching entity source is replaced by a subquery, which is visited under a
 * context with its own SubQueryTransformer. Contexts form a stack that Dispose unwinds, and
 * entity-to-filter path lookups are cached for the life of the expander.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Logging;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// Each level reports a change through reference equality between its input and output nodes,
    /// so an untouched subtree must come back as the same instance.
    /// </summary>
    internal class WithFilterOnExpander : ParseTreeDuplicator, IPreProcessorStep
    {
        private static readonly Log Log = new Log();
        
        /// <summary>
        /// Top frame of the context stack, set by Process and by both UseFilterProcessingContext
        /// overloads and reset by Dispose. Every visit reads the filters, the current SELECT and
        /// the transformer from here, so it must be set before Visit runs.
        /// </summary>
        private FilterProcessingContext CurrentFilterProcessingContext { get; set; }
        
        /// <summary>
        /// Keyed by the pair of query entity and filter entity and kept as long as the expander, so
        /// results are reused across Process calls, negative ones included.
        /// </summary>
        private readonly CachedPathToSourceCache _pathToSourceCache = new CachedPathToSourceCache();
        private readonly ISchema _schema;

        /// <summary>
        /// Copies an expression and prefixes every entity reference with a chain of alias
        /// fragments, so a condition written against the filter entity can be evaluated from a
        /// query source.
        /// </summary>
        private class EntityPathUpdater : ParseTreeDuplicatorNoState
        {
            private readonly IReadOnlyCollection<string> _pathFragments;

            private EntityPathUpdater(IReadOnlyCollection<string> pathFragments)
            {
                _pathFragments = pathFragments ?? throw new ArgumentNullException(nameof(pathFragments));
                // An empty path is refused; GetPathFragments always yields at least the source
                // alias, so real callers pass one or more fragments.
                if (pathFragments.Count == 0)
                {
                    throw new ArgumentException("Value cannot be an empty collection.", nameof(pathFragments));
                }
            }

            public static SwqlExpression Process(SwqlExpression expression, IReadOnlyCollection<string> pathPrefix)
            {
                return expression.Accept(new EntityPathUpdater(pathPrefix));
            }

            /// <summary>
            /// Keeps the member and result type, drops null or empty components of the existing
            /// qualified name and appends the rest after the fragments. Example: fragments [t,
            /// Owner] and a bare member Name give t.Owner.Name.
            /// </summary>
            internal override SwqlExpression Visit(EntityExpression entityExpression)
            {
                return new EntityExpression(new QualifiedName(_pathFragments.Concat(entityExpression.QualifiedEntity.Components.Where(x => !string.IsNullOrEmpty(x)))),
                                            entityExpression.Member, entityExpression.ResultType);
            }
        }

        /// <summary>
        /// Caches path of alias fragments to reach the query entity from the filter entity
        /// it's filter entities -> path to query entity
        /// </summary>
        private class CachedPathToSourceCache
        {
            /// <summary>
            /// Uses the pair comparer below, so two keys match when both entities are Equals-equal.
            /// </summary>
            private readonly IDictionary<CachedPathKey, CachedPathToSource> _pathToSourceCache = new Dictionary<CachedPathKey, CachedPathToSource>(CachedPathKey.EqualityComparer);

            public bool TryGetCachedPath(IEntityType queryEntity, IEntityType filterEntity, out CachedPathToSource cachedPathToSource)
            {
                return _pathToSourceCache.TryGetValue(new CachedPathKey(queryEntity, filterEntity), out cachedPathToSource);
            }

            public void SetCachedPathToSource(IEntityType queryEntity, IEntityType filterEntity, CachedPathToSource cachedPathToSource)
            {
                _pathToSourceCache[new CachedPathKey(queryEntity, filterEntity)] = cachedPathToSource;
            }

            private readonly struct CachedPathKey
            {
                public static IEqualityComparer<CachedPathKey> EqualityComparer { get; } = new CachedPathKeyComparer();
                
                private readonly IEntityType _queryEntity;
                private readonly IEntityType _filterEntity;
                
                public CachedPathKey(IEntityType queryEntity, IEntityType filterEntity)
                {
                    // Both entities are required; a null entity throws on lookup as well as on
                    // store.
                    _queryEntity = queryEntity ?? throw new ArgumentNullException(nameof(queryEntity));
                    _filterEntity = filterEntity ?? throw new ArgumentNullException(nameof(filterEntity));
                }

                private sealed class CachedPathKeyComparer : IEqualityComparer<CachedPathKey>
                {
                    public bool Equals(CachedPathKey x, CachedPathKey y)
                    {
                        return x._queryEntity.Equals(y._queryEntity) && x._filterEntity.Equals(y._filterEntity);
                    }

                    public int GetHashCode(CachedPathKey obj)
                    {
                        unchecked
                        {
                            // Multiplies the query entity hash by 397 and XORs in the filter
                            // entity hash, so swapping the two entities usually changes the hash.
                            // The unchecked block lets the product wrap on overflow instead of
                            // throwing.
                            return (obj._queryEntity.GetHashCode() * 397) ^ obj._filterEntity.GetHashCode();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores information about relationship between query entity and filter enitity
        /// </summary>
        private class CachedPathToSource
        {
            /// <summary>
            /// Alias fragments to reach the query entity, first fragment always corresponds to query entity alias
            /// </summary>
            private readonly List<string> _additionalFragments = new List<string>();

            /// <summary>
            /// Whether the filter entity can be reached from the query entity
            /// </summary>
            public bool HasPath { get; }

            /// <summary>
            /// Used for a negative result, or for a direct subclass match whose path is the source
            /// alias alone.
            /// </summary>
            public CachedPathToSource(bool hasPath)
            {
                HasPath = hasPath;
            }

            /// <summary>
            /// Positive result carrying the aliases of the navigation path. They are copied into
            /// the list, so the cached entry does not depend on the caller's sequence.
            /// </summary>
            public CachedPathToSource(IEnumerable<string> additionalFragments) : this(true)
            {
                if (additionalFragments == null) throw new ArgumentNullException(nameof(additionalFragments));
                
                _additionalFragments.AddRange(additionalFragments);
            }

            public IReadOnlyCollection<string> GetPathFragments(SourceExpression source)
            {
                // Example: source alias e with stored fragments [Node] gives [e, Node]; a direct
                // match gives just [e].
                return new[] { source.Alias }.Concat(_additionalFragments).ToArray();
            }
        }

        /// <summary>
        /// One frame of the filter stack: the active filters, the SELECT whose FROM clause is
        /// inspected, and the transformer that rewrites entity expressions. It keeps its owner so
        /// Dispose can pop itself.
        /// </summary>
        private class FilterProcessingContext : IDisposable
        {
            public ISet<WithFilterOnClause> FiltersToApply { get; }
            public SubQueryTransformer SubQueryTransformer { get; }
            public SelectStatement SelectStatement { get; }
            private FilterProcessingContext PreviousContext { get; }
            private WithFilterOnExpander Owner { get; }

            public FilterProcessingContext(WithFilterOnExpander owner, FilterProcessingContext previousContext,
                                           SelectStatement selectStatement, ISet<WithFilterOnClause> filtersToApply, SubQueryTransformer subQueryTransformer)
            {
                FiltersToApply = filtersToApply;
                SubQueryTransformer = subQueryTransformer;
                PreviousContext = previousContext;
                SelectStatement = selectStatement;
                Owner = owner;
            }

            /// <summary>
            /// Root frame: no previous frame, an empty filter set and a transformer over the
            /// pre-processor state.
            /// </summary>
            public FilterProcessingContext(WithFilterOnExpander owner, PreProcessorState state, SelectStatement selectStatement) : this(owner, previousContext: null,
                                                                                                                                        selectStatement, new HashSet<WithFilterOnClause>(),
                                                                                                                                        new SubQueryTransformer(state))
            {
            }

            public void Dispose()
            {
                // A frame is popped only when it is on top, so frames must be disposed in reverse
                // order of creation; any other order throws.
                if (this == Owner.CurrentFilterProcessingContext)
                {
                    Owner.CurrentFilterProcessingContext = PreviousContext;
                    return;
                }
                
                throw new InvalidOperationException("Disposing send time or incorrect FilterProcessingContext instance");
            }
        }

        public WithFilterOnExpander(ISchema schema)
        {
            _schema = schema ?? throw new ArgumentNullException(nameof(schema));
        }
        
        public void CheckPreConditions(SelectStatement processedStatement)
        {
        }

        public SelectStatement Process(SelectStatement statement, PreProcessorState state)
        {
            // Both arguments are required and checked before the root frame replaces any frame
            // left from an earlier call.
            if (statement == null) throw new ArgumentNullException(nameof(statement));
            if (state == null) throw new ArgumentNullException(nameof(state));

            CurrentFilterProcessingContext = new FilterProcessingContext(this, state, statement);

            var result = (SelectStatement) Visit(statement);
            // A result that is the same instance means no filter applied; the statement is then
            // returned unchanged and Restart is left untouched.
            if (!ReferenceEquals(result, statement))
            {
                // A changed tree is duplicated once more with a stateless duplicator, and Restart
                // is set on the shared state.
                result = (SelectStatement) result.Accept(new ParseTreeDuplicatorNoState());
                state.Restart = true;
            }

            return result;
        }

        public void CheckPostConditions(SelectStatement processedStatement)
        {
        }

        internal override SwqlExpression Visit(SelectStatement statement)
        {
            // The using block pushes a frame that adds this SELECT's WITH FILTER ON clauses to the
            // inherited ones and pops it on exit, even on an exception. Nested SELECTs therefore
            // see outer filters, but outer levels never see inner ones.
            using (UseFilterProcessingContext(statement, statement.Withs.OfType<WithFilterOnClause>()))
            {
                // first expand the filters in sub select
                bool changed = false;
                // Lower levels are rewritten first, so ApplyFilterToSelect works on a statement
                // whose subqueries and sources are already expanded.
                SelectStatement expandedByLowerLevel = (SelectStatement) base.Visit(statement);
                changed |= !ReferenceEquals(statement, expandedByLowerLevel);
                
                // then expand the current level
                SelectStatement expanded = ExpandExpression(expandedByLowerLevel, ApplyFilterToSelect);
                changed |= !ReferenceEquals(expandedByLowerLevel, expanded);
                // Returns the original instance when neither step changed anything, which keeps
                // the callers' reference checks meaningful.
                return changed ? expanded : statement;
            }
        }

        internal override SwqlExpression Visit(SourceExpression source)
        {
            // The subquery rewrite is used only for entity sources of a SELECT with joins. Without
            // joins, a filter reaches a matching source only through ApplyFilterToSelect extending
            // the WHERE clause.
            if (source.Expression is EntityExpression && CurrentFilterProcessingContext.SelectStatement.FromClause.Joins.Any())
            {
                // TryFindPathToSource fills the cache here, so later lookups for the same entity
                // pair skip the schema walk.
                if (CurrentFilterProcessingContext.FiltersToApply.Any(x => TryFindPathToSource(source, x, out var _)))
                {
                    return ApplyFilterToSourceExpressionAsSubquery(source);
                }
            }
            
            return base.Visit(source);
        }

        internal override SwqlExpression Visit(EntityExpression entityExpression)
        {
            // Every entity reference goes through the current frame's transformer. This is why
            // subquery expansion swaps in a transformer built from the subquery's state.
            return CurrentFilterProcessingContext.SubQueryTransformer.Visit(entityExpression);
        }

        internal override SwqlExpression Visit(WithFilterOnClause withFilterOnClause)
        {
            // Returns null instead of a copy of the clause.
            return null;
        }

        private T ExpandExpression<T>(T statement, Func<T, IEnumerable<WithFilterOnClause>, T> applyFilter)
        {
            var filtersToApply = CurrentFilterProcessingContext.FiltersToApply;
            var statementWithFilterApplied = statement;

            // applyFilter runs only when at least one filter is active; otherwise the same
            // instance is returned.
            if (filtersToApply.Count > 0)
            {
                Log.TraceFormat("Filters to apply: {0}", filtersToApply.Count);
                statementWithFilterApplied = applyFilter(statement, filtersToApply);
            }
            else
            {
                Log.Trace("No filters to apply");
            }

            return statementWithFilterApplied;
        }

        /// <summary>
        /// Gets filter condition for the filter from where clause for specific path
        /// </summary>
        /// <param name="filterOnClause">filter for which filter condition for specific path is required</param>
        /// <param name="pathFragments">path to the query's entities from the filtered entity</param>
        private SwqlExpression GetFilterConditionCopy(WithFilterOnClause filterOnClause, IReadOnlyCollection<string> pathFragments)
        {
            // The condition is copied with the path prefixed, so one clause can be applied to
            // several sources without changing its own tree.
            return EntityPathUpdater.Process(filterOnClause.FilterCondition, pathFragments);
        }

        /// <summary>
        /// This method takes SELECT statement's where clause and adds the filter condition of every filter matching
        /// an entity source of the statement. Additional 'AND' is added to an existing where clause if necessary.
        /// </summary>
        private SelectStatement ApplyFilterToSelect(SelectStatement selectStatement, IEnumerable<WithFilterOnClause> filtersToApply)
        {
            var hasChanged = false;
            var result = selectStatement;
            Log.TraceFormat("Applying filters to SELECT statement {0}", selectStatement);

            // apply all filters on entity expressions
            foreach (var filter in filtersToApply)
            {
                // Walks the entity sources of the input statement while threading result through,
                // so each filter-source match wraps the WHERE built so far. Example: WHERE w with
                // filters f1 and f2 both matching one source gives (w AND f1) AND f2.
                foreach (var source in selectStatement.FromClause.Sources.Where(x => x.Expression is EntityExpression))
                {
                    var withApplied = ApplyFilterToWhereCondition(result, source, filter);
                    hasChanged |= !ReferenceEquals(withApplied, result);
                    result = withApplied;
                }
            }

            Log.TraceFormat("Filters changed SELECT statement: {0}{1}{2}", hasChanged, Environment.NewLine, result);
            // With no match at all, the input instance is returned so the caller sees no change.
            return hasChanged ? result : selectStatement;
        }

        private SelectStatement ApplyFilterToWhereCondition(SelectStatement selectStatement, SourceExpression source, WithFilterOnClause filterOnClause)
        {
            // A source unrelated to the filter entity leaves the statement as the same instance,
            // which is what ApplyFilterToSelect checks.
            if (!TryFindPathToSource(source, filterOnClause, out var entityPath))
            {
                Log.TraceFormat("Filter '{0}' does not match entity {1}", filterOnClause, source.EntityRef.FullName);
                return selectStatement;
            }
            else
            {
                var pathFragments = entityPath.GetPathFragments(source);
                if (Log.IsTraceEnabled)
                {
                    Log.TraceFormat("Filter '{0}' matches entity {1} with path {2}", filterOnClause, source.EntityRef.FullName, string.Join(".", pathFragments));
                }

                var filterCondition = GetFilterConditionCopy(filterOnClause, pathFragments);
                var currentWhere = selectStatement.WhereClause.Expression;
                
                // With no WHERE expression, the filter copy becomes the whole condition; otherwise
                // it is ANDed to the right of the current one.
                if (currentWhere != null)
                {
                    filterCondition = new BinaryExpression(ExpressionKind.And, currentWhere, filterCondition, false);
                }
                
                // Only the WHERE clause is new; every other part is carried over as it is.
                return new SelectStatement(selectStatement.SelectClause, selectStatement.FromClause, new WhereClause(filterCondition), selectStatement.GroupBy, selectStatement.OrderBy, selectStatement.Unions,
                                           selectStatement.Withs, selectStatement.Return, selectStatement.Tag, selectStatement.ResultType);
            }
        }

        private SourceExpression ApplyFilterToSourceExpressionAsSubquery(SourceExpression sourceExpression)
        {
            // CreateSubquery hands back the entity reference whose alias names the new source, and
            // the state for the subquery's own transformer.
            var subquery = CurrentFilterProcessingContext.SubQueryTransformer.CreateSubquery(sourceExpression, sourceExpression.EntityRef, out var subqueryEntityRef, out var subqueryState);
            // This frame keeps the same filters and SELECT and changes only the transformer; it is
            // popped before the new source is returned.
            using (UseFilterProcessingContext(new SubQueryTransformer(subqueryState)))
            {
                return new SourceExpression(Visit(subquery), subqueryEntityRef.Alias, null, sourceExpression.BaseEntityExpansionRequired);
            }
        }
        
        private bool TryFindPathToSource(SourceExpression source, WithFilterOnClause filterOnClause, out CachedPathToSource cachedPath)
        {
            // filter match on entity
            var queryEntity = source.EntityRef.Entity;
            // GetEntity throws for a filter entity missing from the schema, before anything is
            // cached.
            var filterEntity = GetEntity(filterOnClause.Entity.FullName);
            
            // A cached result, negative or positive, is returned before any schema walk.
            if (_pathToSourceCache.TryGetCachedPath(queryEntity, filterEntity, out cachedPath))
            {
                return cachedPath.HasPath;
            }

            cachedPath = null;
            try
            {
                // A query entity that IsSubclassOf reports as related to the filter entity matches
                // directly, with no navigation path.
                if (source.EntityRef.Entity.IsSubclassOf(filterEntity))
                {
                    Log.TraceFormat("Filter entity '{0}' is same or derived from query entity '{1}'", filterOnClause.Entity.FullName, source.EntityRef.FullName);
                    cachedPath = new CachedPathToSource(hasPath: true);
                    return true;
                }
                
                var propertyPath = new List<(string Alias, IEntityType FilterEntity)>();
                // HasEntityPathToFilterEntity fills propertyPath, and its aliases become the
                // fragments that follow the source alias.
                var hasPathToEntity = source.EntityRef.Entity.HasEntityPathToFilterEntity(filterEntity, propertyPath);
                if (hasPathToEntity)
                {
                    if (Log.IsTraceEnabled)
                    {
                        // The trace leaves out the first path entry and ends with the filter
                        // entity's identity.
                        var pathAsString = string.Join(" > ", propertyPath.Skip(1).Select(i => i.Alias + "[" + i.FilterEntity.Identity + "]").Append(filterEntity.Identity));
                        Log.TraceFormat("Filter entity '{0}' has path to query entity '{1}' via '{2}'", filterOnClause.Entity.FullName, source.EntityRef.FullName, pathAsString);
                    }

                    cachedPath = new CachedPathToSource(propertyPath.Select(i => i.Alias));
                    return true;
                }

                cachedPath = new CachedPathToSource(hasPath: false);
                return false;
            }
            finally
            {
                // The finally block stores whatever result was built. If a schema call throws,
                // cachedPath is still null and nothing is stored, so the next lookup tries again.
                if (cachedPath != null)
                {
                    _pathToSourceCache.SetCachedPathToSource(source.EntityRef.Entity, filterEntity, cachedPath);
                }
            }
        }

        private EntityType GetEntity(string entityFullName)
        {
            // A failed lookup becomes EntityNotFoundException naming the filter entity; a found
            // entity is cast to the concrete EntityType.
            if (!_schema.GetEntity(entityFullName, out IEntityType entity))
            {
                throw new EntityNotFoundException(entityFullName, $"Filter entity [{entityFullName}] not found in catalog");
            }

            return (EntityType) entity;
        }

        private FilterProcessingContext UseFilterProcessingContext(SelectStatement newSelectStatement, IEnumerable<WithFilterOnClause> additionalFiltersToApply)
        {
            // The HashSet drops clauses equal to inherited ones, and a new transformer is built
            // over the current transformer's State for this SELECT level.
            var filtersToApply = new HashSet<WithFilterOnClause>(CurrentFilterProcessingContext.FiltersToApply.Concat(additionalFiltersToApply));
            var subQueryTransformer = new SubQueryTransformer(CurrentFilterProcessingContext.SubQueryTransformer.State);
            return CurrentFilterProcessingContext = new FilterProcessingContext(this, CurrentFilterProcessingContext, newSelectStatement, filtersToApply, subQueryTransformer);
        }

        private FilterProcessingContext UseFilterProcessingContext(SubQueryTransformer newSubQueryTransformer)
        {
            // Keeps the current filters and SELECT with a new transformer; used only while a
            // source is expanded into a subquery.
            return CurrentFilterProcessingContext = new FilterProcessingContext(this, CurrentFilterProcessingContext, CurrentFilterProcessingContext.SelectStatement,
                                                                                CurrentFilterProcessingContext.FiltersToApply, newSubQueryTransformer);
        }
    }
}
