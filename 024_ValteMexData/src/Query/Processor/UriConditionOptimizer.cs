/*
 * Rewrites SWQL select statements whose WHERE clause compares an entity's Uri property with
 * constants or parameters, replacing that comparison with key and site comparisons on the entity
 * the Uri points to. Process runs the optimizer as a visitor over the statement. The Uri targets
 * (entity type plus host used as partition name) are collected from the WHERE clause, and the
 * statement is rewritten once per distinct target by UriConditionQueryRewriter. Targets that
 * cannot match are dropped, and the rest are joined into a UNION. When a multi-target union is
 * ordered, OrderByColumnAggregator and OrderByRewriter add any ordering columns the select lacks
 * and move ORDER BY, TOP and DISTINCT to an outer select over the union. Parameter-derived targets
 * mark the query plan uncachable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Federation;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using ValteMex.Logging;
using ValueType = ValteMex.Data.SWQL.ValueType;
using System.Diagnostics.CodeAnalysis;
using QualifiedName = ValteMex.Data.SWQL.AST.QualifiedName;
using TypeHelper = ValteMex.Data.Utility.TypeHelper;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// This class is responsible for finding and optimizing queries that contain an entity Uri comparison i.e. 'WHERE Nodes.Uri = 
    /// "swis://host.example/Orion/Nodes/NodeID=1"'
    /// </summary>

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Ready for refactoring")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Ready for refactoring")]
    internal class UriConditionOptimizer : ParseTreeDuplicator, IPreProcessorStep
    {
        /// <summary>
        /// Set by the internal constructor for sub-queries, or replaced on every Process call;
        /// Visit(SelectStatement) reads its SubQueries, GenerateInternalAlias and
        /// Restart/QueryPlanCacheable members.
        /// </summary>
        private PreProcessorState state;
        private readonly ISchema schema;
        /// <summary>
        /// True while the outermost select is being visited; any SelectStatement reached while it
        /// is set is treated as a nested query and handed to a fresh optimizer.
        /// </summary>
        private bool processingSelect;
        /// <summary>
        /// Set once a Uri target has been derived from a runtime parameter value, or when a nested
        /// optimizer did so and changed its sub-query; Process then turns off plan caching.
        /// </summary>
        private bool markQueryPlanUncachable;
        private ISiteEntityLookup siteEntityLookup;

        /// <summary>
        /// Both dependencies are required; a null lookup raises ArgumentNullException with the name
        /// "federatedSiteRegistry" rather than the parameter's own name.
        /// </summary>
        public UriConditionOptimizer(ISchema schema, ISiteEntityLookup siteEntityLookup)
        {
            if (schema == null)
            {
                throw new ArgumentNullException("schema");
            }

            if (siteEntityLookup == null)
            {
                throw new ArgumentNullException("federatedSiteRegistry");
            }

            this.schema = schema;
            this.siteEntityLookup = siteEntityLookup;
        }

        /// <summary>
        /// Used for nested selects: the sub-query's own PreProcessorState is supplied up front
        /// because Process is not called on that instance.
        /// </summary>
        internal UriConditionOptimizer(PreProcessorState state, ISiteEntityLookup siteEntityLookup, ISchema schema)
            : this(schema, siteEntityLookup)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            this.state = state;
        }

        public void CheckPreConditions(SelectStatement processedStatement)
        {
            // never do anything
        }

        /// <summary>
        /// A null result from the visit means every Uri target proved to return no rows and there
        /// were no unions, so the statement is handed back unchanged. A non-null result is compared
        /// by reference, so only a tree the visit actually rebuilt triggers the second pass and the
        /// restart.
        /// </summary>
        public SelectStatement Process(SelectStatement statement, PreProcessorState preProcessorState)
        {
            if (statement == null)
            {
                throw new ArgumentNullException("statement");
            }

            if (preProcessorState == null)
            {
                throw new ArgumentNullException("preProcessorState");
            }

            this.state = preProcessorState;

            // Dispatches into Visit(SelectStatement) below, which does the Uri analysis for the
            // top-level select.
            var selectStatement = (SelectStatement)statement.Accept(this);
            if (selectStatement == null)
            {
                return statement;
            }
            else if (selectStatement != statement)
            {
                var dup = new ParseTreeDuplicatorNoState();
                selectStatement =
                    selectStatement.Accept(dup) as
                    SelectStatement; // rebuild the tree from here to pick up changes (namely aliases)

                state.Restart = true; // pick up changes to partition name
                // Caching is only disabled when the rewritten tree was used; a parameter-based
                // target that left the statement unchanged does not affect the cached plan.
                if (this.markQueryPlanUncachable)
                {
                    state.QueryPlanCacheable = false;
                }
            }

            return selectStatement;
        }

        public void CheckPostConditions(SelectStatement processedStatement)
        {
            // nothing
        }

        /// <summary>
        /// Being a struct, two targets with the same entity type and partition name compare equal
        /// by default, so the HashSet in Visit(SelectStatement) keeps one rewrite per distinct
        /// pair; a null or blank Uri yields the (null, null) target.
        /// </summary>
        internal struct UriTarget
        {
            public readonly IEntityType EntityType;
            /// <summary>
            /// Taken from the Uri's host; the rewriter attaches it to the replacement FROM entity.
            /// </summary>
            public readonly string PartitionName;

            public UriTarget(IEntityType entityType, string partitionName)
            {
                this.EntityType = entityType;
                this.PartitionName = partitionName;
            }
        }

        /// <summary>
        /// Returns true when at least one Uri comparison was found in the expression, adding each
        /// target it resolves to uriTargets. Any other expression kind, such as NOT or a function
        /// call, yields false and stops the search in that branch.
        /// </summary>
        private bool GetTargetEntityTypes(SwqlExpression expr, ISet<UriTarget> uriTargets)
        {
            if (expr.ExpressionKind == ExpressionKind.Equal)
            {
                return GetTargetEntityTypesFromEqual(expr as BinaryExpression, uriTargets);
            }
            else if (expr.ExpressionKind == ExpressionKind.Or || expr.ExpressionKind == ExpressionKind.And)
            {
                return GetTargetEntityTypesFromOrorAnd(expr as BinaryExpression, uriTargets);
            }
            else if (expr.ExpressionKind == ExpressionKind.In || expr.ExpressionKind == ExpressionKind.NotIn)
            {
                return GetTargetEntityTypesFromIn(expr as BinaryExpression, uriTargets);
            }

            return false;
        }

        private bool GetTargetEntityTypesFromOrorAnd(BinaryExpression binary, ISet<UriTarget> uriTargets)
        {
            var left = GetTargetEntityTypes(binary.Left, uriTargets);
            var right = GetTargetEntityTypes(binary.Right, uriTargets);

            // Non-short-circuit OR so the right side is always searched too; with 'A.Uri = x OR
            // A.Uri = y' both targets end up in the set even though the left side already
            // succeeded.
            return left | right;
        }

        private bool GetTargetEntityTypesFromEqual(BinaryExpression binary, ISet<UriTarget> uriTargets)
        {
            // The Uri property may appear on either side, as in 'Uri = x' or 'x = Uri'.
            var entityExpr = (binary.Left as EntityExpression) ?? (binary.Right as EntityExpression);

            // Because of ||, when the left operand is a constant or known parameter the right is
            // not examined; when the left is the entity expression it yields false and the right
            // operand supplies the target.
            return IsUriProperty(entityExpr)
                   && (GetTargetEntityTypeFromConstantOrParameter(binary.Left, uriTargets)
                       || GetTargetEntityTypeFromConstantOrParameter(binary.Right, uriTargets));
        }

        private bool IsUriProperty(EntityExpression entityExpr)
        {
            return entityExpr != null
                   && entityExpr.PropertyRef != null
                   && entityExpr.PropertyRef.Property != null
                   && entityExpr.PropertyRef.Property.Name.Equals("Uri", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Unlike the equality case, IN requires the Uri property on the left and a literal list on
        /// the right. All stops at the first element that is not a constant or known parameter, but
        /// targets from earlier elements are already in the set; the method still returns false.
        /// </summary>
        private bool GetTargetEntityTypesFromIn(BinaryExpression binary, ISet<UriTarget> uriTargets)
        {
            var entityExpr = (binary.Left as EntityExpression);
            var listExpr = (binary.Right as ExpressionListExpression);

            return
                listExpr != null
                && IsUriProperty(entityExpr)
                && listExpr.Expressions.All(expr => { return GetTargetEntityTypeFromConstantOrParameter(expr, uriTargets); });
        }

        /// <summary>
        /// Resolves one operand into targets: a string constant is parsed as a Uri, a NULL constant
        /// gives the empty target, and a parameter is resolved from the current execution context's
        /// values. Other constant types, unknown parameters and non-constant expressions return
        /// false so the caller leaves the condition alone.
        /// </summary>
        private bool GetTargetEntityTypeFromConstantOrParameter(SwqlExpression constantOrParameter, ISet<UriTarget> uriTargets)
        {
            var cnst = constantOrParameter as ConstantExpression;
            var param = constantOrParameter as ParameterExpression;

            if (cnst != null)
            {
                if (cnst.Type == ValueType.String)
                {
                    uriTargets.Add(GetUriTarget(cnst.Value, schema));
                    return true;
                }
                else if (cnst.Type == ValueType.NULL)
                {
                    uriTargets.Add(new UriTarget(null, null));
                    return true;
                }
            }
            else if (param != null)
            {
                object value;
                // Parameter values are read at optimization time, so the chosen targets depend on
                // this execution's values; that is why the plan is marked uncachable below.
                if (QueryExecutionContext.Current.Parameters.TryGetValue(param.Name, out value))
                {
                    // A single parameter @foo can potentially be an array if defined like so WHERE Uri IN @foo.  
                    // From the processor's perspective, we cannot be sure there is a single element array versus a scalar value, so we need
                    // to analyze each element.
                    if (value is string[])
                    {
                        // Each array element gets its own target; for 'Uri IN @p' with @p = {u1,
                        // u2} both Uris are added, and duplicates collapse in the set.
                        foreach (string s in (string[])value)
                        {
                            uriTargets.Add(GetUriTarget(s, schema));
                        }
                    }
                    else
                    {
                        // A null parameter value goes through GetUriTarget as null and becomes the
                        // (null, null) target, matching a NULL constant.
                        uriTargets.Add(GetUriTarget(value == null ? null : value.ToString(), schema));
                    }
                    markQueryPlanUncachable = true;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves the entity type a Uri addresses, following any navigation segments, and pairs
        /// it with the Uri host. A null or whitespace Uri returns the empty target without parsing.
        /// A navigation property missing from the current entity and all its derived types raises
        /// SWQLSyntaxException.
        /// </summary>
        private static UriTarget GetUriTarget(string uri, ISchema schema)
        {
            if (String.IsNullOrWhiteSpace(uri))
            {
                return new UriTarget(null, null);
            }
            var swisUri = SwisUri.Parse(uri);
            IEntityType entityType;
            // The result of GetEntity is ignored; entityType is whatever the schema writes to the
            // out parameter.
            schema.GetEntity(swisUri.EntityType, out entityType);

            var nav = swisUri.Navigation;
            // For a Uri of the form .../A/Key=1/Nav/Key=2 the loop starts at A, looks up Nav, and
            // moves entityType to Nav's declared type, repeating until the chain ends, so the
            // final entity is the one the last segment names.
            while (nav != null)
            {
                IProperty targetProperty;
                // The property is looked up on the current type first and, failing that, on
                // derived types; the lambda writes targetProperty for each candidate, so after a
                // successful search it holds the property from the first derived type that has it.
                if (!schema.GetProperty(entityType.FullName, nav.NavigationProperty, out targetProperty)
                    && entityType.GetDerivedTypes(true).FirstOrDefault(e => schema.GetProperty(e.FullName, nav.NavigationProperty, out targetProperty)) == null)
                {
                    throw new SWQLSyntaxException(
                        string.Format("Navigation property '{0}' does not exist for entity '{1}' in Uri '{2}'.",
                                      nav.NavigationProperty, entityType.Identity, uri));
                }

                schema.GetEntity(targetProperty.TypeName, out entityType);
                nav = nav.Navigation;
            }

            // The host becomes the partition name, so Uris with the same path but different hosts
            // produce separate targets and separate union branches.
            return new UriTarget(entityType, swisUri.Host);
        }

        /// <summary>
        /// Entry point of the rewrite. Only a select with a WHERE clause and exactly one FROM
        /// source is analysed; everything else falls through to a plain duplication.
        /// </summary>
        internal override SwqlExpression Visit(SelectStatement statement)
        {
            if (processingSelect)
            {
                // Nested selects get their own optimizer and their own sub-query state, looked up
                // by the statement's Tag, so their aliases and flags stay separate from the outer
                // query.
                var visitor = new UriConditionOptimizer(state.SubQueries[statement.Tag], siteEntityLookup, schema);
                var expr = statement.Accept(visitor);
                // The nested uncachable flag is inherited only when the nested optimizer returned
                // a different instance, the same reference rule Process uses.
                markQueryPlanUncachable |= (visitor.markQueryPlanUncachable && (expr != statement));
                return expr;
            }
            // Cleared in the finally block, so a later top-level visit on this instance starts
            // fresh even after an exception.
            processingSelect = true;
            try
            {
                if (statement.WhereClause.IsDefined && statement.FromClause.Sources.Count == 1)
                {
                    var uriTargets = new HashSet<UriTarget>();
                    // False means no Uri comparison against constants or known parameters was
                    // found, so the statement is only duplicated.
                    if (GetTargetEntityTypes(statement.WhereClause.Expression, uriTargets))
                    {
                        var statements = new List<SelectStatement>();
                        foreach (var uriTarget in uriTargets)
                        {
                            // Each target gets a fresh rewriter because the rewriter keeps
                            // per-statement flags such as QueryWillReturnNoRows.
                            var rewriter = new UriConditionQueryRewriter(uriTarget, schema, siteEntityLookup);
                            var rewritten = statement.Accept(rewriter) as SelectStatement;
                            // Targets whose entity type cannot match the FROM entity are dropped
                            // here; e.g. with three Uris of which one names an unrelated type, two
                            // rewritten statements remain.
                            if (!rewriter.QueryWillReturnNoRows)
                            {
                                statements.Add(rewritten);
                            }
                        }

                        if (statements.Count == 0)
                        {
                            // No target can match and no unions exist, so the whole select yields
                            // nothing; null propagates to Process, which keeps the original
                            // statement.
                            if (statement.Unions.Count == 0)
                            {
                                return null;
                            }
                            // The head select returns nothing, so the first union member takes its
                            // place, keeping the outer statement's Return and passing on the
                            // remaining unions.
                            var select = statement.Unions[0].Select;
                            var rewrittenSelect =
                                new SelectStatement(select.SelectClause, select.FromClause, select.WhereClause,
                                                    select.GroupBy, select.OrderBy, statement.Unions.Skip(1), select.Withs, statement.Return, select.Tag);
                            // processingSelect is still true here, so this visit goes down the
                            // nested-select path and the promoted select is handled by a fresh
                            // optimizer using the sub-query state for its Tag.
                            return rewrittenSelect.Accept(this);
                        }
                        else if (statements.Count == 1 && statement == statements[0])
                        {
                            // shortcut common case of just replacing where clause
                            return base.Visit(statement);
                        }
                        else
                        {
                            // Two or more rewritten statements, or a single one that differs from
                            // the input, are merged into one UNION headed by the first rewritten
                            // statement.
                            var baseSelect = statements[0];
                            {
                                // determine the missing columns requred to compute ordering and add them to baseSelect
                                var orderAggregator = new OrderByColumnAggregator(state);
                                // Stays null unless the ordering has to be moved to an outer
                                // select; the null test at the return decides between a flat union
                                // and the wrapped form.
                                SelectClause originalSelectClause = null;
                                // Ordering a union by entities that the select does not output
                                // needs those values as columns; grouped queries and single
                                // statements skip this handling.
                                if (baseSelect.OrderBy.IsDefined && statements.Count > 1 && !baseSelect.GroupBy.IsDefined)
                                {
                                    // group by requires rollup over key expression which can double the complexity, so it is skipped
                                    orderAggregator.Process(baseSelect);
                                    var missingColumns = orderAggregator.MissingColumns();
                                    // Each ORDER BY entity absent from the select list gets a
                                    // generated 'C' alias; e.g. 'ORDER BY A.Name' with only A.Id
                                    // selected adds A.Name as a new column.
                                    if (missingColumns.Any())
                                    {
                                        originalSelectClause = baseSelect.SelectClause;
                                        var newSelectClause = baseSelect.SelectClause.AddColumns(missingColumns);
                                        for (int i = 0; i < statements.Count; i++)
                                        {
                                            // Every union branch must expose the same column list,
                                            // so all rewritten statements receive the widened
                                            // select clause, not only the first.
                                            statements[i] = new SelectStatement(statements[i], newSelectClause);
                                        }
                                        // Refreshed because the list entries were replaced and
                                        // baseSelect still referred to the old first statement.
                                        baseSelect = statements[0];
                                    }
                                    // we also need to wrap in order to add paging onto the resulting union
                                    if (statement.SelectClause.TopDefined || statement.SelectClause.Distinct)
                                    {
                                        // Even without missing columns, TOP or DISTINCT forces the
                                        // outer select so they apply to the combined union rather
                                        // than each branch.
                                        if (originalSelectClause == null)
                                        {
                                            originalSelectClause = baseSelect.SelectClause;
                                        }
                                        for (int i = 0; i < statements.Count; i++)
                                        {
                                            // Each branch is rebuilt with a select clause made
                                            // only from its columns, so the per-branch TOP and
                                            // DISTINCT are not carried over.
                                            statements[i] =
                                                new SelectStatement(statements[i],
                                                                    new SelectClause(statements[i].SelectClause.Columns));
                                        }
                                        baseSelect = statements[0];
                                    }
                                }

                                // Unions already present on the head select are visited with this
                                // optimizer; any that visit to null are dropped from the result.
                                var unions =
                                    baseSelect.Unions.Select(nl).Where(u => u != null).ToList();
                                // Flat form: the head select keeps its ORDER BY, and the other
                                // rewritten statements join as union members carrying only select,
                                // from, where and group by.
                                if (originalSelectClause == null)
                                {
                                    // no re-ordering
                                    return new SelectStatement(baseSelect.SelectClause, baseSelect.FromClause,
                                                               baseSelect.WhereClause, baseSelect.GroupBy, baseSelect.OrderBy,
                                                               unions.Concat(statements.Skip(1).Select(s => new UnionClause(
                                                                               new SelectStatement(s.SelectClause, s.FromClause, s.WhereClause, s.GroupBy)))), baseSelect.Withs, baseSelect.Return, baseSelect.Tag, baseSelect.ResultType);
                                }
                                else
                                {
                                    // remove ordering from base select
                                    var inner = new SelectStatement(baseSelect.SelectClause, baseSelect.FromClause,
                                                                    baseSelect.WhereClause, baseSelect.GroupBy, null,
                                                                    unions.Concat(statements.Skip(1).Select(s => new UnionClause(
                                                                                    new SelectStatement(s.SelectClause, s.FromClause, s.WhereClause, s.GroupBy)))));
                                    // The generated 'T' alias names the derived table, and
                                    // OrderByRewriter prefixes each ORDER BY reference with it.
                                    var selectAlias = state.GenerateInternalAlias("T");
                                    // ORDER BY entities are mapped to the column aliases recorded
                                    // by the aggregator, so ordering refers to outputs of the
                                    // derived table.
                                    var newOrderBy = (OrderByClause)new OrderByRewriter(orderAggregator.EntityAliases, selectAlias).Visit(baseSelect.OrderBy);
                                    // Outer select: TOP and DISTINCT come from the original
                                    // statement, and its columns are the original output columns
                                    // referenced by alias, so added ordering columns are not
                                    // returned.
                                    var outerSelect = new SelectStatement(
                                        new SelectClause(statement.SelectClause.Top, statement.SelectClause.Distinct,
                                                         originalSelectClause.Columns.Select(c =>
                                                             new ColumnExpression(
                                                                 new EntityExpression(new QualifiedName(c.Alias)), c.Alias,
                                                                 c.PropertyRef, c.XmlPath)
                                                                          )),
                                        new FromClause(new[] { new SourceExpression(inner, selectAlias) }), null, null, newOrderBy,
                                        null,
                                        baseSelect.Withs, baseSelect.Return, baseSelect.Tag, baseSelect.ResultType);
                                    return outerSelect;
                                }
                            }
                        }
                    }
                }

                // Reached when the select has no WHERE, has several sources, or has no usable Uri
                // comparison, and after a single-statement rewrite that reused the input instance.
                return base.Visit(statement);
            }
            finally
            {
                processingSelect = false;
            }
        }

        /// <summary>
        /// Visits a union member with this optimizer; used by the union rebuilding above.
        /// </summary>
        private UnionClause nl(UnionClause u)
        {
            return (UnionClause)u.Accept(this);
        }

        /// <summary>
        /// Collects, for a single select, the entity expressions that appear in its select list and
        /// those that ORDER BY uses, and maps select-list entities to their column aliases. Process
        /// must run before MissingColumns, and EntityAliases is read after both.
        /// </summary>
        private class OrderByColumnAggregator : DefaultSwqlExpressionVisitor
        {
            private readonly PreProcessorState state;
            private bool processingSelect;
            private bool processingSelectClause;
            private bool processingOrderBy;
            /// <summary>
            /// Entities seen anywhere inside the select clause, including inside column
            /// expressions, but not inside function calls.
            /// </summary>
            private readonly HashSet<EntityExpression> columnExpressions = new HashSet<EntityExpression>();
            private readonly HashSet<EntityExpression> orderByExpressions = new HashSet<EntityExpression>();

            /// <summary>
            /// Maps each entity to the column alias that exposes it, filled from select columns
            /// during the walk and from generated aliases in MissingColumns.
            /// </summary>
            private readonly Dictionary<EntityExpression, String
            > entityAliases = new Dictionary<EntityExpression, string>();

            public OrderByColumnAggregator(PreProcessorState preProcessorState)
            {
                this.state = preProcessorState;
            }

            internal void Process(SwqlExpression scope)
            {
                scope.Accept(this);
            }

            /// <summary>
            /// The ORDER BY set is reduced in place by the select set, so the method is meant to be
            /// called once; each remaining entity gets a new column with a generated 'C' alias,
            /// recorded in entityAliases for OrderByRewriter.
            /// </summary>
            public List<ColumnExpression> MissingColumns()
            {
                var missing = new List<ColumnExpression>();
                orderByExpressions.ExceptWith(columnExpressions);
                foreach (var entity in orderByExpressions)
                {
                    var alias = state.GenerateInternalAlias("C");
                    missing.Add(new ColumnExpression(entity, alias));
                    entityAliases.Add(entity, alias);
                }
                return missing;
            }

            public Dictionary<EntityExpression, string> EntityAliases
            {
                get { return this.entityAliases; }
            }

            /// <summary>
            /// Only the top-level select is walked; nested selects reached while one is in progress
            /// return immediately, so their columns and ordering are ignored.
            /// </summary>
            internal override void Visit(SelectStatement statement)
            {
                if (processingSelect)
                {
                    return;
                }

                processingSelect = true;
                base.Visit(statement);
                processingSelect = false;
            }

            /// <summary>
            /// The guard keeps a select clause nested inside a column from restarting the walk of
            /// the outer clause.
            /// </summary>
            internal override void Visit(SelectClause selectClause)
            {
                if (processingSelectClause)
                {
                    return;
                }

                this.processingSelectClause = true;
                base.Visit(selectClause);
                this.processingSelectClause = false;
            }

            internal override void Visit(OrderByClause orderBy)
            {
                this.processingOrderBy = true;
                base.Visit(orderBy);
                this.processingOrderBy = false;
            }

            /// <summary>
            /// Function calls inside the select list are not descended into, so entities used only
            /// as function arguments do not count as selected; in ORDER BY their arguments are
            /// still collected.
            /// </summary>
            internal override void Visit(FunctionCallExpression functionCall)
            {
                if (!this.processingSelectClause)
                {
                    base.Visit(functionCall);
                }
            }

            /// <summary>
            /// Only a column that is a bare entity reference is mapped to its alias, and the first
            /// alias seen for an entity wins.
            /// </summary>
            internal override void Visit(ColumnExpression column)
            {
                if (this.processingSelectClause && 
                    column.Expression.ExpressionKind == ExpressionKind.Entity && 
                    !this.entityAliases.ContainsKey((EntityExpression)column.Expression))
                {
                    this.entityAliases.Add((EntityExpression)column.Expression, column.Alias);
                }
                base.Visit(column);
            }

            /// <summary>
            /// Entities are collected without visiting their children; in ORDER BY only those with
            /// EntityDefined set are kept.
            /// </summary>
            internal override void Visit(EntityExpression entityExpression)
            {
                if (this.processingSelectClause)
                {
                    this.columnExpressions.Add(entityExpression);
                    return;
                }
                else if (this.processingOrderBy && entityExpression.EntityDefined)
                {
                    this.orderByExpressions.Add(entityExpression);
                }
            }
        }

        /// <summary>
        /// Duplicates an ORDER BY clause while replacing each entity reference with a two-part name
        /// of the derived-table alias and the entity's column alias.
        /// </summary>
        private class OrderByRewriter : ParseTreeDuplicatorNoState
        {
            private static readonly Log log = new Log();
            private readonly Dictionary<EntityExpression, string> columnAliases;
            private readonly string storageAlias;

            public OrderByRewriter(Dictionary<EntityExpression, string> columnAliases, string storageAlias)
            {
                if (columnAliases == null)
                {
                    throw new ArgumentNullException("columnAliases");
                }
                if (storageAlias == null)
                {
                    throw new ArgumentNullException("storageAlias");
                }
                this.columnAliases = columnAliases;
                this.storageAlias = storageAlias;
            }

            /// <summary>
            /// Entities without EntityDefined, and entities with no recorded alias (logged as a
            /// warning), are returned as they are.
            /// </summary>
            internal override SwqlExpression Visit(EntityExpression entity)
            {
                if (!entity.EntityDefined)
                {
                    return entity;
                }

                string alias;
                if (this.columnAliases.TryGetValue(entity, out alias))
                {
                    return new EntityExpression(new QualifiedName(new[] { this.storageAlias, alias }));
                }

                log.WarnFormat("Missing alias for entity {0}", entity);
                return entity;
            }
        }

        /// <summary>
        /// Rewrites one select for a single Uri target: the FROM clause decides whether the target
        /// can match, may narrow the source to the target's subtype and partition, and the WHERE
        /// clause is then rewritten if a match is possible.
        /// </summary>
        internal class UriConditionQueryRewriter : ParseTreeDuplicator
        {
            /// <summary>
            /// Set by Visit(FromClause) when the FROM entity and the target type are unrelated, or
            /// when the target is empty and the entity has keys; the optimizer drops statements
            /// with this flag.
            /// </summary>
            public bool QueryWillReturnNoRows { get; private set; }
            private readonly UriTarget uriTarget;
            private readonly ISchema schema;
            private bool inWhereClause;
            private string alias;
            /// <summary>
            /// Decided by Visit(FromClause), which the base duplicator has to reach before the
            /// WHERE clause; while it is false Visit(WhereClause) returns the clause untouched.
            /// </summary>
            private bool okToReplaceCondition;  // is it ok to replace the Uri condition with the specified entity type
            private bool processingSelect;
            private ISiteEntityLookup siteEntityLookup;
            /// <summary>
            /// Overwritten by every binary expression visited, including nested ones, so it
            /// reflects the most recently entered comparison.
            /// </summary>
            private bool isUriProperty;
            /// <summary>
            /// Set to true for NotEqual comparisons, in the same way as the field above.
            /// </summary>
            private bool isNotInCondition;

            public UriConditionQueryRewriter(UriTarget uriTarget, ISchema schema, ISiteEntityLookup siteEntityLookup)
            {
                this.uriTarget = uriTarget;
                this.schema = schema;
                this.siteEntityLookup = siteEntityLookup;
            }

            /// <summary>
            /// Sub-selects are returned as the same instance, so their FROM and WHERE clauses never
            /// change this rewriter's flags.
            /// </summary>
            internal override SwqlExpression Visit(SelectStatement statement)
            {
                if (processingSelect)
                {
                    return statement; // do not descend into sub-selects
                }

                try
                {
                    processingSelect = true;
                    return base.Visit(statement);
                }
                finally
                {
                    processingSelect = false;
                }
            }

            /// <summary>
            /// Eg WHERE Uri = 'swis://host.example/Orion/Nodes/NodeID=1' - we have to do many things
            /// 1) Make sure the entity type of the URI is the entity type of the from clause, else return NULL results
            /// 2) If the 'query' entity type is a base class, then we need to add a new from expression to adjust to the derived class
            /// and we need to add the key predicate value into the where clause
            /// 3) If the entity type of the Uri is the same as the entity type in the from clause, then all we have to do
            /// is add the key predicate value into the where clause
            /// </summary>
            internal override SwqlExpression Visit(FromClause from)
            {
                // The optimizer only sends selects with one source, so the first source is also
                // the single one taken below.
                alias = from.Sources[0].Alias;

                // remember this to consider the condition we're processing
                var source = from.Sources.Single();
                // A source with no entity reference leaves both flags false, so the WHERE clause
                // is kept and the statement still counts as returning rows.
                if (source.EntityRef.Entity != null)
                {
                    if (uriTarget.EntityType != null)
                    {
                        var containsSelectWithUnions = ContainsSelectWithUnions(source);
                        // Target type at or below the FROM type: the Uri can name an instance of
                        // the queried type.
                        if (!containsSelectWithUnions && uriTarget.EntityType.IsSubclassOf(source.EntityRef.Entity))
                        {
                            okToReplaceCondition = true;
                            // When the types differ, the source is replaced by the target's more
                            // specific type under the same alias and with the Uri host as
                            // partition name, so the query reads only that subtype; existing joins
                            // are kept.
                            if (source.EntityRef.Entity != uriTarget.EntityType) // forcing subclass
                            {
                                var newEntity = new EntityExpression(QualifiedName.ParseName(uriTarget.EntityType.FullName), state: ProcessingState.Empty.SetPartitionName(uriTarget.PartitionName));
                                return new FromClause(new[] { new SourceExpression(newEntity, source.Alias) }, from.Joins);
                            }
                        }
                        else if (!containsSelectWithUnions && ((IEntityType)source.EntityRef.Entity).IsSubclassOf(uriTarget.EntityType))
                        {
                            // FROM type is below the Uri's type, so only rows that are also of the
                            // FROM type can match; the source stays as it is.
                            okToReplaceCondition = true;  // from entity is subclass of uri, so give it a go
                        }
                        else
                        {
                            // Unrelated types, or a sub-select source with unions, cannot be
                            // matched by this Uri.
                            QueryWillReturnNoRows = true;
                        }
                    }
                    else
                    {
                        // An empty or NULL Uri matches nothing on an entity with keys, since every
                        // such row has a Uri; entities without keys keep the condition.
                        if (source.EntityRef.Entity.GetAllKeys().Any())
                        {
                            QueryWillReturnNoRows = true;
                        }
                        else
                        {
                            okToReplaceCondition = true;
                        }
                    }
                }

                return base.Visit(from);
            }

            private bool ContainsSelectWithUnions(SourceExpression source)
            {
                // Only a sub-select source that carries unions counts; plain entity sources and
                // sub-selects without unions return false.
                var sub = source.Expression as SelectStatement;
                return sub != null && sub.Unions.Count > 0;
            }
            /// <summary>
            /// IN lists are expanded into OR/AND chains first, so each Uri value becomes its own
            /// comparison for the later rewriting of binary expressions.
            /// </summary>
            internal override SwqlExpression Visit(WhereClause where)
            {
                inWhereClause = true;
                try
                {
                    if (okToReplaceCondition)
                    {
                        var rewritten = (WhereClause)where.Accept(new InToOrEqualsConverter());
                        return base.Visit(rewritten);
                    }
                    return where;
                }
                finally
                {
                    inWhereClause = false;
                }
            }

            /// <summary>
            /// Builds the key comparisons a Uri implies, relative to the FROM alias. Each Uri
            /// filter element yields a key comparison and an InstanceSiteId comparison with the
            /// site id the lookup returns for the Uri. NotEqual is used when isNotEqual is set, and
            /// the parts are joined with AND in that case, OR otherwise.
            /// </summary>
            internal SwqlExpression GenerateKeyComparisonExpression(string uri, string alias, bool isNotEqual)
            {
                // what has to happen is that WHERE Uri = 'uri' has to be turned into WHERE filterA = buildHierarchyA(value) OR filterB = buildHierarchyB(value).  
                // For IN conditions, it becomes (assuming `intVar` is an int, and `strVar` is a string) 
                // WHERE strVar=buildHierarchyA(value1) OR strVar=buildHierarchyA(value2) OR  intVar=buildHierarchyB(value1) OR intVar=buildHierarchyB(value2).

                int siteId;
                var swisUri = SwisUri.Parse(uri);
                IEntityType entityType;
                // The result is ignored; entityType is taken from the out parameter as in
                // GetUriTarget.
                schema.GetEntity(swisUri.EntityType, out entityType);

                // Filters are stacked in Uri order so the last navigation's filter, which belongs
                // to the entity being queried, is popped first.
                var uriFilters = new Stack<SwisUriFilter>();
                uriFilters.Push(swisUri.Filter);
                // Converts each filter value's type to the key property's type so the constants
                // built below carry the matching ValueType.
                DeduceFilterValueType(uri, entityType, swisUri.Filter);

                var propertyStack = new Stack<IProperty>();
                var navigation = swisUri.Navigation;
                while (navigation != null)
                {
                    IProperty targetProperty;
                    // Each navigation filter is pushed before its property is resolved, so the
                    // filter and inverse stacks stay aligned level by level.
                    uriFilters.Push(navigation.Filter);
                    // Unlike GetUriTarget, derived types are searched with GetDerivedTypes()
                    // without an argument.
                    if (!schema.GetProperty(entityType.FullName, navigation.NavigationProperty, out targetProperty) &&
                        entityType.GetDerivedTypes().FirstOrDefault(e => schema.GetProperty(e.FullName, navigation.NavigationProperty, out targetProperty)) == null)
                    {
                        throw new SWQLSyntaxException(string.Format("Navigation property '{0}' does not exist for entity '{1}' in Uri '{2}'.", navigation.NavigationProperty, entityType.Identity, uri));
                    }

                    // figure out the relationship keys
                    NavigationProperty navProperty = UnwrapNavigationProperty(targetProperty);

                    IProperty inverse;
                    // The inverse is the relationship end not named by this navigation property;
                    // it leads from the target type back to the previous entity and is looked up
                    // on the target type.
                    if (navProperty.Relationship.Source.PropertyName == navProperty.Name)
                    {
                        schema.GetProperty(targetProperty.TypeName, navProperty.Relationship.Target.PropertyName, out inverse);
                    }
                    else
                    {
                        schema.GetProperty(targetProperty.TypeName, navProperty.Relationship.Source.PropertyName, out inverse);
                    }
                    // Inverse properties are consumed in reverse, building a path from the queried
                    // alias back toward the Uri's root entity.
                    propertyStack.Push(inverse);

                    schema.GetEntity(targetProperty.TypeName, out entityType);
                    DeduceFilterValueType(uri, entityType, navigation.Filter);
                    navigation = navigation.Navigation;
                }

                // Popping starts at the alias itself; e.g. for .../A/AId=1/B/BId=2 queried as
                // alias X, BId is compared on X, then the path becomes X.<inverse of B> and AId is
                // compared on that path.
                var currentPropertyName = new QualifiedName(alias);
                var expressions = new List<SwqlExpression>();
                while (uriFilters.Count > 0)
                {
                    var filter = uriFilters.Pop();

                    var compareExpr = isNotEqual ? ExpressionKind.NotEqual : ExpressionKind.Equal;
                    // A filter with several keys adds one key comparison and one InstanceSiteId
                    // comparison per key.
                    foreach (var element in filter)
                    {
                        expressions.Add(new BinaryExpression(
                            compareExpr,
                            new EntityExpression(new QualifiedName(currentPropertyName, element.Key)),
                            ConstantExpression.Make(element.Value.Type, element.Value.Value)));

                        // The site id is looked up again for every filter element of every level,
                        // always with the whole Uri.
                        siteId = siteEntityLookup.GetSiteIdForUri(uri);
                        expressions.Add(new BinaryExpression(
                                            compareExpr,
                                            new EntityExpression(new QualifiedName(currentPropertyName, "InstanceSiteId")),
                                            ConstantExpression.Make(ValueType.Int, siteId.ToString())));
                    }
                    // After the last (root) filter the property stack is empty, so the path is not
                    // extended further.
                    if (propertyStack.Count > 0)
                    {
                        currentPropertyName = new QualifiedName(currentPropertyName, propertyStack.Pop().Name);
                    }
                }

                // For a one-level, one-key Uri the result is 'X.Key = v OR X.InstanceSiteId =
                // site'; with isNotEqual it is '<>' joined with AND.
                return AggregateFilterExpressions(expressions, (isNotEqual ? ExpressionKind.And : ExpressionKind.Or));
            }

            /// <summary>
            /// Folds left to right into a left-deep tree: [a, b, c] gives ((a op b) op c); one
            /// element is returned as is, and an empty list returns null.
            /// </summary>
            private static SwqlExpression AggregateFilterExpressions(IList<SwqlExpression> expressions, ExpressionKind aggregateExpression)
            {
                SwqlExpression expression = null;
                foreach (var expr in expressions)
                {
                    expression = (expression == null) ? expr : new BinaryExpression(aggregateExpression, expression, expr);
                }
                return expression;
            }

            /// <summary>
            /// Inherited properties are unwrapped recursively to the declared property; anything
            /// that is not finally a NavigationProperty fails the cast with InvalidCastException.
            /// </summary>
            private static NavigationProperty UnwrapNavigationProperty(IProperty property)
            {
                if (property is InheritedProperty)
                {
                    return UnwrapNavigationProperty((property as InheritedProperty).OriginalProperty);
                }
                return (NavigationProperty)property;
            }

            /// <summary>
            /// Will walk the type hierarchy trying to find the type of the property specified.  If it is not at the immediate level,
            /// then the derived types are searched.
            /// If the type can't be found then an exception is thrown
            /// </summary>
            private static void DeduceFilterValueType(string uri, IEntityType entityType, Dictionary<string, SwisUriFilterValue> filter)
            {
                // Sets each filter value's Type from the key property it names. It tries the given
                // entity first; if any key is missing there or is not a key, each derived type is
                // tried in turn and the first one on which every key resolves to a key property is
                // accepted.
                List<IEntityType> hierarchy = null;
                IProperty prop = null;
                string badProp = null;
                foreach (var filterElement in filter)
                {
                    prop = entityType.GetProperty(filterElement.Key, true);
                    // On the first bad key the base-type pass stops, and keys after it are left
                    // untouched until the derived-type pass.
                    if (prop == null || !prop.IsKey)
                    {
                        badProp = filterElement.Key;
                        hierarchy = entityType.GetDerivedTypes(true).ToList();
                        break;
                    }
                    // Entity property type name is mapped to a data type and then to the SWQL
                    // value type; e.g. an Int64 key makes the filter value an Int constant.
                    filterElement.Value.Type = GetValueType(TypeHelper.GetDataType(prop.TypeName));
                }

                if (hierarchy != null)
                {
                    // Derived types are tried in order; a type that fails partway may already have
                    // set the types of the keys it did resolve.
                    foreach (var entity in hierarchy)
                    {
                        foreach (var filterElement in filter)
                        {
                            prop = entity.GetProperty(filterElement.Key, true);
                            if (prop == null || !prop.IsKey)
                            {
                                badProp = filterElement.Key;
                                break;
                            }
                            filterElement.Value.Type = GetValueType(TypeHelper.GetDataType(prop.TypeName));
                        }
                        // prop still holds the last checked property, which is a key only when the
                        // inner loop ran to the end without a break.
                        if (prop != null && prop.IsKey)
                        {
                            badProp = null; // found the property in a derived type
                            break;
                        }
                    }

                    // Still set only when neither the entity nor any derived type has all the keys
                    // as key properties.
                    if (badProp != null)
                    {
                        throw new SWQLSyntaxException(string.Format("Property '{0}' does not exist for entity '{1}' in Uri '{2}'.", badProp, entityType.Identity, uri));
                    }
                }
            }

            /// <summary>
            /// Maps data types onto the few SWQL constant kinds: every integral type and Decimal
            /// become Int, Single is Float, Double stays Double, and Char, DateTime and Guid are
            /// carried as String. Any other data type throws ArgumentOutOfRangeException.
            /// </summary>
            private static ValueType GetValueType(TypeInformation type)
            {
                switch (type.DataType)
                {
                    case DataType.Double:
                        return ValueType.Double;
                    case DataType.Boolean:
                        return ValueType.Boolean;
                    case DataType.Byte:
                    case DataType.Decimal:
                    case DataType.Int16:
                    case DataType.Int32:
                    case DataType.Int64:
                        return ValueType.Int;
                    case DataType.Single:
                        return ValueType.Float;
                    case DataType.Char:
                    case DataType.DateTime:
                    case DataType.Guid:
                    case DataType.String:
                        return ValueType.String;
                }
                throw new ArgumentOutOfRangeException();
            }

            private bool IsUriProperty(EntityExpression entityExpr)
            {
                return entityExpr != null
                    && entityExpr.PropertyRef != null
                    && entityExpr.PropertyRef.Property != null
                    && entityExpr.PropertyRef.Property.Name.Equals("Uri", StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Rebuilds a binary expression from its rewritten operands, where a null operand means
            /// it was removed. A comparison losing either side is removed entirely, and AND/OR
            /// losing one side collapses to the other, so 'Uri = x AND B = 1' can shrink to 'B = 1'
            /// when the Uri part is dropped.
            /// </summary>
            internal override SwqlExpression Visit(BinaryExpression binary)
            {
                var entityExpr = (binary.Left as EntityExpression) ?? (binary.Right as EntityExpression);

                // Both fields are assigned before the operands are visited so they describe this
                // expression while its children are rewritten; a nested binary overwrites them.
                isUriProperty = IsUriProperty(entityExpr);
                isNotInCondition = binary.ExpressionKind == ExpressionKind.NotEqual;
                var left = binary.Left.Accept(this);
                var right = binary.Right.Accept(this);

                if (left == null && right == null)
                {
                    return null;
                }

                // Only Equal and NotEqual are removed when one side is gone; for any other kind,
                // such as AND, the remaining side replaces the whole expression.
                if (left == null)
                {
                    if (binary.ExpressionKind == ExpressionKind.Equal ||
                        binary.ExpressionKind == ExpressionKind.NotEqual)
                    {
                        return null;
                    }
                    return right;
                }

                if (right == null)
                {
                    if (binary.ExpressionKind == ExpressionKind.Equal
                        || binary.ExpressionKind == ExpressionKind.NotEqual)
                    {
                        return null;
                    }
                    return left;
                }

                // if both sides are == or !=, then return the left (right == true)
                if (binary.ExpressionKind == ExpressionKind.Equal || binary.ExpressionKind == ExpressionKind.NotEqual)
                {
                    // An operand that turned into a comparison or AND/OR chain is taken as the
                    // full replacement of the comparison, discarding the other side; e.g. 'Uri =
                    // x' becomes the generated key comparisons.
                    if (left.ExpressionKind == ExpressionKind.Equal ||
                        left.ExpressionKind == ExpressionKind.NotEqual ||
                        left.ExpressionKind == ExpressionKind.And || left.ExpressionKind == ExpressionKind.Or)
                    {
                        return left;
                    }
                }

                if (binary.ExpressionKind == ExpressionKind.Equal || binary.ExpressionKind == ExpressionKind.NotEqual)
                {
                    if (right.ExpressionKind == ExpressionKind.Equal ||
                        right.ExpressionKind == ExpressionKind.NotEqual ||
                        right.ExpressionKind == ExpressionKind.And || right.ExpressionKind == ExpressionKind.Or)
                    {
                        return right;
                    }
                }

                // Reference checks keep the original node when nothing changed, so callers can
                // detect a rewrite by identity; Negate is carried over to the rebuilt node.
                if (left != binary.Left || right != binary.Right)
                {
                    return new BinaryExpression(binary.ExpressionKind, left, right, binary.Negate);
                }
                return binary;
            }

            /// <summary>
            /// Elements that rewrite to null are left out of the rebuilt list, and the original
            /// list instance is returned when no element was replaced by a different one.
            /// </summary>
            internal override SwqlExpression Visit(ExpressionListExpression expressionList)
            {
                var rewritten = new List<SwqlExpression>(expressionList.Expressions.Count);
                var modified = false;
                foreach (var expr in expressionList.Expressions)
                {
                    var rewritttenExpression = expr.Accept(this);
                    if (rewritttenExpression != null)
                    {
                        rewritten.Add(rewritttenExpression);
                        modified = modified || (expr != rewritttenExpression);
                    }
                }

                if (!modified)
                {
                    return expressionList;
                }
                return new ExpressionListExpression(rewritten);
            }

            /// <summary>
            /// Expands IN and NOT IN over a literal list into chained comparisons, so later
            /// rewriting handles each value as a single Uri comparison.
            /// </summary>
            private class InToOrEqualsConverter : ParseTreeDuplicator
            {
                internal override SwqlExpression Visit(BinaryExpression binary)
                {
                    ExpressionKind compareExpressionKind;
                    ExpressionKind joinExpressionKind;
                    // IN becomes equalities joined by OR and NOT IN becomes inequalities joined by
                    // AND; e.g. 'Uri IN (a, b)' becomes '(Uri = a) OR (Uri = b)'.
                    if (binary.ExpressionKind == ExpressionKind.In)
                    {
                        joinExpressionKind = ExpressionKind.Or;
                        compareExpressionKind = ExpressionKind.Equal;
                    }
                    else if (binary.ExpressionKind == ExpressionKind.NotIn)
                    {
                        joinExpressionKind = ExpressionKind.And;
                        compareExpressionKind = ExpressionKind.NotEqual;
                    }
                    else
                    {
                        // Other expressions are duplicated normally, so IN conditions nested under
                        // AND or OR are reached and expanded too.
                        return base.Visit(binary);
                    }

                    var listExpr = (binary.Right as ExpressionListExpression);

                    // if expr list doesn't consist of parameters or constants, then we should NOT rewrite the condition

                    if (listExpr != null &&
                        listExpr.Expressions.All(expr => expr.ExpressionKind == ExpressionKind.Constant || expr.ExpressionKind == ExpressionKind.Parameter))
                    {
                        // Each comparison reuses the same left operand; a one-element list yields
                        // just 'Uri = a', and an empty list yields null from the aggregation.
                        return AggregateFilterExpressions(listExpr.Expressions.Select<SwqlExpression, SwqlExpression>(expr => new BinaryExpression(compareExpressionKind, binary.Left, expr)).ToList(), joinExpressionKind);
                    }

                    // Lists containing sub-selects or other expressions keep the IN form, and
                    // their children are not visited further.
                    return binary;
                }
            }
        }
    }
}
