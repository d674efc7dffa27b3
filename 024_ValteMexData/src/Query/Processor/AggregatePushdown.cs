using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.Query.LogicalQueryPlan;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using AST = ValteMex.Data.SWQL.AST;
using ValueType = ValteMex.Data.SWQL.ValueType;
using ColumnExpression = ValteMex.Data.SWQL.AST.ColumnExpression;
using QualifiedName = ValteMex.Data.SWQL.AST.QualifiedName;
using BinaryExpression = ValteMex.Data.SWQL.AST.BinaryExpression;
using UnaryExpression = ValteMex.Data.SWQL.AST.UnaryExpression;
using SimpleCaseExpression = ValteMex.Data.SWQL.AST.SimpleCaseExpression;
using SearchedCaseExpression = ValteMex.Data.SWQL.AST.SearchedCaseExpression;
using UnaryOperator = ValteMex.Data.SWQL.UnaryOperator;

namespace ValteMex.Data.Query.Processor
{
    internal class AggregatePushdown : ParseTreeDuplicator, IPreProcessorStep
    {
        /// <summary>
        /// Per-source collection state keyed by each FROM or JOIN source node. CollectSources
        /// creates an entry for every source, and later steps attach aggregates, grouping
        /// properties, factored sub-expressions and the multiply factor to it.
        /// </summary>
        private readonly Dictionary<ISourceExpression, AggregateData> queryAggregateInfo = new Dictionary<ISourceExpression, AggregateData>();
        /// <summary>
        /// Maps each collected aggregate node to the info used to rebuild it in
        /// Visit(AggregateExpression). SourceAliasFactorizer also reads it, to skip the arguments
        /// of aggregates that were attached to a source.
        /// </summary>
        private readonly Dictionary<AST.AggregateExpression, AggregateExpressionInfo> aggregatesToReplace = new Dictionary<AST.AggregateExpression, AggregateExpressionInfo>();
        /// <summary>
        /// Aggregates that read no properties of a single source, such as an aggregate over
        /// constants only, or one whose arguments failed inspection. They are not pushed down, but
        /// Visit(FromClause) may scale them by the product of all multiply factors.
        /// </summary>
        private readonly List<AggregateExpressionInfo> nonPushableAggregateInfo = new List<AggregateExpressionInfo>();
        /// <summary>
        /// Maps every occurrence of a factored sub-expression to the column reference of the
        /// sub-query that now computes it; SubExpressionReplacer reads it. The comparer defers to
        /// the expression objects' own Equals and GetHashCode.
        /// </summary>
        private readonly Dictionary<AST.SwqlExpression, AST.SwqlExpression> subExpressionReplacements = new Dictionary<AST.SwqlExpression, AST.SwqlExpression>(EqualityComparer<object>.Default);
        /// <summary>
        /// Columns whose property reference changed during the visit. A parent instance reads this
        /// map in ProcessSubQuery to build its own property remaps.
        /// </summary>
        private readonly Dictionary<PropertyRef, ColumnExpression> colRemap = new Dictionary<PropertyRef, ColumnExpression>();

        private PreProcessorState state;
        private SubQueryTransformer subQueryTransformer;
        private readonly IDataProviderCatalog dataProviderCatalog;
        /// <summary>
        /// Set once in Process from the number of applicable sources. It is read when building
        /// sub-queries, to add a COUNT(1) column, and in Visit(FromClause), to scale aggregate
        /// arguments.
        /// </summary>
        private bool multiplyFactorsNeeded;
        /// <summary>
        /// The outermost select being visited; any select met while this is set is a nested one.
        /// </summary>
        private AST.SelectStatement currentSelect;
        /// <summary>
        /// Saved and restored around each FROM visit, so nested FROM clauses do not reset the outer
        /// state.
        /// </summary>
        private bool inFromClause;
        /// <summary>
        /// Saved and restored around each UNION visit in the same way as inFromClause.
        /// </summary>
        private bool inUnionClause;
        /// <summary>
        /// Alias of the sub-query source being rewritten in Visit(SourceExpression); null at all
        /// other times.
        /// </summary>
        private string currentSubQuerySourceAlias;

        /// <summary>
        /// The duplicator's inner visitor is a SubExpressionReplacer that calls back into this
        /// instance, so every sub-expression is first checked for a pushed-down column replacement
        /// before it is duplicated the normal way.
        /// </summary>
        public AggregatePushdown(IDataProviderCatalog dataProviderCatalog) : base(new SubExpressionReplacer())
        {
            ((SubExpressionReplacer)InnerVisitor).ParentAggregatePushdown = this;

            this.dataProviderCatalog = dataProviderCatalog;
        }

        /// <summary>
        /// Preconditions of this step are verified when processing the parse tree.
        /// If any of the preconditions is not satisfied the step will ignore the parse
        /// tree and leaves it unchanged.
        /// </summary>
        /// <param name="processedStatement">The processed statement is ignored.</param>
        public void CheckPreConditions(AST.SelectStatement processedStatement)
        {
        }

        /// <summary>
        /// The collection maps are not reset at the start of this method; ProcessSubQuery creates a
        /// new instance for each nested statement.
        /// </summary>
        public AST.SelectStatement Process(AST.SelectStatement statement, PreProcessorState preProcessorState)
        {
            if (statement == null) throw new ArgumentNullException("statement");
            state = preProcessorState ?? throw new ArgumentNullException("preProcessorState");

            // A new transformer is created on each call. Its PropertyRefRemap collects remaps from
            // child instances in ProcessSubQuery and is applied in Visit(EntityExpression).
            subQueryTransformer = new SubQueryTransformer(state);

            // When the whole statement can run by pass-through it is returned unchanged, and none
            // of the collection state is filled.
            if (PassThroughEvaluator.CanExecuteUsingPassThrough(dataProviderCatalog, state, statement, false))
            {
                return statement;
            }

            // The order of the four collection steps matters. Sources record the data providers
            // that the factorizer's function checks use, aggregates fill PropertiesInAggregates
            // that applicability depends on, and group-by collection needs aggregatesToReplace to
            // skip the arguments of pushed aggregates.
            CollectSources(statement, preProcessorState);

            CollectAggregates(statement, statement);

            IdentifyApplicableSources();

            CollectGroupByExpressions(statement);

            // Multiply factors are needed if there are multiple aggregate pushdowns in the query
            int applicableAggregatePushdownsCount = queryAggregateInfo.Values.Where(data => data.Source.IsApplicable).Take(2).Count();
            // Take(2) caps the count, so the switch only ever sees 0, 1 or 2: 0 means nothing is
            // pushed down and 2 stands for two or more applicable sources.
            switch (applicableAggregatePushdownsCount)
            {
                case 1:
                    // With one pushed source, aggregates left in the outer query see its collapsed
                    // rows and so need its factor. For example, one sub-query row with a count of
                    // 3 stands for 3 of the original joined rows.
                    multiplyFactorsNeeded = nonPushableAggregateInfo.Count > 0;

                    if (!multiplyFactorsNeeded)
                    {
                        // COUNT and SUM aggregates on entity sources need the multiply factor as well.
                        multiplyFactorsNeeded = queryAggregateInfo.Where(p => p.Key.Expression.ExpressionKind != ExpressionKind.Select)
                                                                   .SelectMany(p => p.Value.AggregateExpressionInfos)
                                                                   .Select(i => i.Aggregate.FunctionName)
                                                                   .Any(name => ("COUNT".Equals(name, StringComparison.OrdinalIgnoreCase) || "SUM".Equals(name, StringComparison.OrdinalIgnoreCase)));
                    }

                    break;
                case 2:
                    multiplyFactorsNeeded = true;
                    break;
                default:
                    // Aggregate pushdowns are not available so replacements and column remappings must be cleared in case
                    // current statement is transformed to sub-query.
                    ClearInspectionState();
                    break;
            }

            // The rewrite happens during this visit: sources are replaced, aggregates are rebuilt
            // and sub-expressions are swapped, and the result is cast back to a select.
            return statement.Accept(this) as AST.SelectStatement;
        }

        /// <summary>
        /// Check whether post condition of this step are satisfied for the resulting (processed) statement.
        /// </summary>
        /// <param name="processedStatement">The processed statement.</param>
        public void CheckPostConditions(AST.SelectStatement processedStatement)
        {
        }

        /// <summary>
        /// Only the outermost select is duplicated by this instance; nested selects are either left
        /// alone or handed to a new instance.
        /// </summary>
        internal override SwqlExpression Visit(AST.SelectStatement selectStatement)
        {
            // A select seen while another one is current is nested.
            if (currentSelect != null)
            {
                if (!inFromClause && !inUnionClause)
                {
                    // If we are not in "From" or "Union" of current select, we are processing a
                    // sub-query.
                    return selectStatement;
                }

                // Nested selects inside FROM or UNION are rewritten by their own AggregatePushdown
                // under the alias held in currentSubQuerySourceAlias, which may be null.
                return ProcessSubQuery(currentSubQuerySourceAlias, selectStatement);
            }

            try
            {
                // currentSelect is cleared in the finally block, so a later top-level statement is
                // treated as outermost again, even after an exception.
                currentSelect = selectStatement;
                return base.Visit(selectStatement);
            }
            finally
            {
                currentSelect = null;
            }
        }

        /// <summary>
        /// Rebuilds aggregates recorded in CollectAggregates; every other aggregate is duplicated
        /// unchanged.
        /// </summary>
        internal override SwqlExpression Visit(AST.AggregateExpression aggregateExpression)
        {
            // The replacement is visited again, so sub-expressions inside it also pass through the
            // replacement logic. When GetReplacement returns the same node, because no new
            // arguments were set, normal duplication runs instead.
            if (aggregatesToReplace.TryGetValue(aggregateExpression, out AggregateExpressionInfo aggregateInfo))
            {
                AST.SwqlExpression replacement = GetReplacement(aggregateExpression, aggregateInfo);

                if (!ReferenceEquals(replacement, aggregateExpression))
                {
                    return replacement.Accept(this);
                }
            }

            return base.Visit(aggregateExpression);
        }

        /// <summary>
        /// Replaces each source that has collected data with its rewritten form and records the
        /// result as NewSource.
        /// </summary>
        internal override SwqlExpression Visit(AST.SourceExpression source)
        {
            // Every FROM and JOIN source has an entry, unless Process cleared the state because no
            // source was applicable.
            if (!queryAggregateInfo.TryGetValue(source, out var data))
            {
                // Sub-query or entity from the sub-query doesn't refer to aggregates.
                return base.Visit(source);
            }

            AST.SourceExpression replacement;
            switch (source.Expression.ExpressionKind)
            {
                // A sub-query source is rewritten in place: its own select gets the aggregate
                // columns and the group-by, and it keeps the source alias.
                case ExpressionKind.Select:
                    currentSubQuerySourceAlias = source.Alias;
                    AST.SelectStatement subQuery = (AST.SelectStatement)source.Expression;
                    replacement = ApplyAggregates(source, subQuery, data, state.SubQueries[subQuery.Tag]);
                    currentSubQuerySourceAlias = null;
                    break;
                // An entity source is wrapped into a new grouped sub-query if it is applicable;
                // otherwise it is returned unchanged.
                case ExpressionKind.Entity:
                    replacement = ApplyAggregates(source, data);
                    break;
                default:
                    throw new InvalidOperationException($"Unexpected source expression kind '{source.Expression.ExpressionKind}'.");
            }

            if (ReferenceEquals(replacement, source))
            {
                replacement = source;
            }

            // NewSource tells GetReplacement and Visit(FromClause) whether this source became a
            // sub-query, which shows as a Select expression kind.
            data.Source.NewSource = replacement;
            return replacement;
        }

        /// <summary>
        /// Rewrites the sources of the FROM clause and then, if multiply factors are needed, scales
        /// the new aggregate arguments.
        /// </summary>
        internal override SwqlExpression Visit(AST.FromClause from)
        {
            // The flag is saved and restored rather than reset to false, because FROM clauses nest
            // through sub-queries.
            bool savedInFromClause = inFromClause;
            inFromClause = true;
            try
            {
                // We need to modify FROM clause because aggregate pushdown will change sources.
                var fromClause = base.Visit(from);

                // This has to run after the sources are visited, because MultiplyFactorExpression
                // and NewArguments are only filled while the sources are rewritten.
                if (multiplyFactorsNeeded)
                {
                    AST.SwqlExpression multiplier;
                    // For each source, the multiplier is the product of the factors of all other
                    // sources. For example, sources a, b and c with factors fa, fb and fc give fb
                    // * fc for the aggregates of a. Sources without a factor, because nothing was
                    // pushed for them, are left out of the product.
                    foreach (AggregateData aggregateData in queryAggregateInfo.Values)
                    {
                        // Multiply the pushed down aggregates by the multiply factors of all other sources.
                        multiplier = queryAggregateInfo.Values
                                                       .Where(otherData => otherData != aggregateData)
                                                       .Select(data => data.MultiplyFactorExpression)
                                                       .Where(e => e != null)
                                                       .Aggregate((AST.SwqlExpression)null, (acc, e) => acc == null ? e : new BinaryExpression(ExpressionKind.Multiply, acc, e, false, TypeInformation.Int32));
                        // A null multiplier means no other source has a factor, so the aggregates
                        // of this source keep their arguments.
                        if (multiplier == null)
                        {
                            continue;
                        }

                        // Only aggregates with new arguments are scaled. The arrays are changed in
                        // place, so GetReplacement later sees the scaled arguments.
                        foreach (AggregateExpressionInfo aggregateInfo in aggregateData.AggregateExpressionInfos.Where(info => info.NewArguments != null))
                        {
                            switch (aggregateInfo.Aggregate.FunctionName.ToUpperInvariant())
                            {
                                // An AVG on a source that did not become a sub-query keeps its
                                // arguments. A pushed AVG has a sum argument and a count argument;
                                // both are scaled like SUM, and GetReplacement divides the two
                                // sums.
                                case "AVG":
                                    if (aggregateInfo.Source.NewSource.Expression.ExpressionKind != ExpressionKind.Select)
                                    {
                                        continue;
                                    }
                                    goto case "SUM";
                                // On a pushed source, the inner COUNT column is scaled like a SUM.
                                // On a source that stayed an entity, the argument becomes the
                                // multiplier itself, and GetReplacement turns this into SUM(CASE
                                // WHEN original IS NULL THEN 0 ELSE multiplier END), so each
                                // non-null row counts once for every time the other sources repeat
                                // it.
                                case "COUNT":
                                    if (aggregateInfo.Source.NewSource.Expression.ExpressionKind == ExpressionKind.Select)
                                    {
                                        goto case "SUM";
                                    }
                                    for (int i = 0, count = aggregateInfo.NewArguments.Length; i < count; i++)
                                    {
                                        aggregateInfo.NewArguments[i] = multiplier;
                                    }
                                    break;
                                // Example: source a has x values 2 and 3 for a key, so its inner
                                // SUM(x) is 5, and source b has 4 rows for that key. The argument
                                // becomes 5 * ISNULL(count, 1) = 20, the same as summing x over
                                // the 2 * 4 joined rows, which gives (2 + 3) * 4.
                                case "SUM":
                                    for (int i = 0, count = aggregateInfo.NewArguments.Length; i < count; i++)
                                    {
                                        AST.SwqlExpression n = aggregateInfo.NewArguments[i];
                                        aggregateInfo.NewArguments[i] = new BinaryExpression(ExpressionKind.Multiply, n, multiplier, false, n.ResultType);
                                    }
                                    break;
                            }
                        }
                    }

                    // We need to modify not pushed down aggregates as well.
                    multiplier = queryAggregateInfo.Values
                                                   .Select(data => data.MultiplyFactorExpression)
                                                   .Where(e => e != null)
                                                   .Aggregate((AST.SwqlExpression)null, (acc, e) => acc == null ? e : new BinaryExpression(ExpressionKind.Multiply, acc, e, false, TypeInformation.Int32));
                    // Aggregates that were not pushed see every collapsed source, so their
                    // multiplier is the product of all factors, with no source left out.
                    if (multiplier != null)
                    {
                        foreach (AggregateExpressionInfo aggregateInfo in nonPushableAggregateInfo)
                        {
                            switch (aggregateInfo.Aggregate.FunctionName.ToUpperInvariant())
                            {
                                // A COUNT whose argument is a list gets the multiplier alone as
                                // its new argument; any other COUNT is handled like SUM and
                                // multiplies its original argument. Aggregates other than COUNT
                                // and SUM keep NewArguments unset, so GetReplacement leaves them
                                // as they are.
                                case "COUNT":
                                    if (aggregateInfo.Aggregate.Arguments.ExpressionKind == ExpressionKind.List)
                                    {
                                        aggregateInfo.NewArguments = new AST.SwqlExpression[] { multiplier };
                                    }
                                    else
                                    {
                                        goto case "SUM";
                                    }
                                    break;
                                case "SUM":
                                    aggregateInfo.NewArguments = new AST.SwqlExpression[]
                                                                 {
                                                                     new BinaryExpression(ExpressionKind.Multiply, aggregateInfo.Aggregate.Arguments, multiplier, false, aggregateInfo.Aggregate.ResultType)
                                                                 };
                                    break;
                                default:
                                    continue;
                            }
                        }
                    }
                }

                return fromClause;
            }
            finally
            {
                inFromClause = savedInFromClause;
            }
        }

        /// <summary>
        /// Marks the visit as inside a UNION, so a select met there is handed to a new instance as
        /// a nested select.
        /// </summary>
        internal override SwqlExpression Visit(AST.UnionClause unionClause)
        {
            // The same save-and-restore as in the FROM visit, so nested unions keep the outer
            // state.
            bool savedInUnionClause = inUnionClause;
            inUnionClause = true;

            try
            {
                return base.Visit(unionClause);
            }
            finally
            {
                inUnionClause = savedInUnionClause;
            }
        }

        internal override SwqlExpression Visit(AST.ColumnExpression column)
        {
            AST.ColumnExpression newColumn = (AST.ColumnExpression)base.Visit(column);

            // References are compared, not identities, so any new PropertyRef instance counts as a
            // change, and a later entry for the same key overwrites an earlier one.
            if (!ReferenceEquals(newColumn.PropertyRef, column.PropertyRef))
            {
                // Columns may be replaced when an entity of their property is pushed down with an aggregate function.
                colRemap[column.PropertyRef] = newColumn;
            }

            return newColumn;
        }

        /// <summary>
        /// Every entity reference goes through the sub-query transformer, which applies the remaps
        /// held in its PropertyRefRemap.
        /// </summary>
        internal override SwqlExpression Visit(AST.EntityExpression entityExpression)
        {
            return subQueryTransformer.Visit(entityExpression);
        }

        /// <summary>
        /// Clears every map that would redirect aggregates, sub-expressions or columns, so the
        /// following visit redirects none of them.
        /// </summary>
        private void ClearInspectionState()
        {
            queryAggregateInfo.Clear();
            aggregatesToReplace.Clear();
            nonPushableAggregateInfo.Clear();
            subQueryTransformer?.PropertyRefRemap.Clear();
            colRemap.Clear();
        }

        /// <summary>
        /// A source qualifies only if its aggregates read at least one of its properties. In
        /// addition, an entity source needs a known data provider that supports pass-through for
        /// its table and its columns, with no function inside its aggregates that lacks
        /// pass-through support; a sub-query source must not be SELECT DISTINCT.
        /// </summary>
        private void IdentifyApplicableSources()
        {
            foreach (AggregateData aggregateData in queryAggregateInfo.Values)
            {
                if (aggregateData.PropertiesInAggregates.Count == 0)
                {
                    continue;
                }

                if (aggregateData.Source.OriginalSource.Expression.ExpressionKind != ExpressionKind.Select)
                {
                    var entityRef = aggregateData.Source.OriginalSource.EntityRef;
                    // If any of these checks fails, IsApplicable stays false, and ApplyAggregates
                    // keeps the original arguments of that source's aggregates.
                    if (!(dataProviderCatalog.TryGetDataProvider(entityRef.Table.ProviderName, out IDataProvider passthroughImplementation)
                          && passthroughImplementation.SupportPassThrough
                          && passthroughImplementation.TableSupportPassThrough(entityRef.Table.Identity, entityRef.Columns.Select(columnRef => columnRef.Property.Name))
                          && aggregateData.AggregateExpressionInfos.All(aggrExprInfo => !NonPassthroughFunctionFinder.FindFunctions(passthroughImplementation, dataProviderCatalog, aggrExprInfo.Aggregate, false).Any())))
                    {
                        continue;
                    }
                }
                else
                {
                    SelectStatement statement = (SelectStatement)aggregateData.Source.OriginalSource.Expression;
                    if (statement.SelectClause.Distinct)
                    {
                        continue;
                    }
                }

                aggregateData.Source.IsApplicable = true;
            }
        }

        /// <summary>
        /// Rewrites an entity source: applicable sources become grouped sub-queries, and all others
        /// are kept.
        /// </summary>
        private SourceExpression ApplyAggregates(SourceExpression originalSource, AggregateData aggregateData)
        {
            if (aggregateData.Source.IsApplicable)
            {
                AST.SelectStatement selectStatement;
                SubqueryEntityRef subqueryEntityRef;
                PreProcessorState subQueryState;

                // The entity is first wrapped as a plain sub-query with its own alias and state.
                // That sub-query then receives the aggregate columns, the group-by and, if needed,
                // the multiply-factor column.
                selectStatement = subQueryTransformer.CreateSubquery(originalSource, originalSource.EntityRef, out subqueryEntityRef, out subQueryState);

                selectStatement = ApplyAggregatesOnStatement(subqueryEntityRef.Alias, selectStatement, aggregateData, subQueryState);

                // The new source takes its alias from the sub-query entity reference created by
                // the transformer.
                return new SourceExpression(selectStatement, subqueryEntityRef.Alias, null, originalSource.BaseEntityExpansionRequired, null);
            }
            else
            {
                // Aggregates of a source that is not pushable keep their original arguments.
                foreach (AggregateExpressionInfo aggregateInfo in aggregateData.AggregateExpressionInfos)
                {
                    // Setting NewArguments here, instead of leaving it null, lets
                    // Visit(FromClause) scale the COUNT and SUM aggregates of such sources by the
                    // factors of the other sources.
                    aggregateInfo.NewArguments = new[] { aggregateInfo.Aggregate.Arguments };
                }

                return originalSource;
            }
        }

        /// <summary>
        /// Rewrites a sub-query source under its existing alias, using the state that belongs to
        /// that sub-query.
        /// </summary>
        private SourceExpression ApplyAggregates(SourceExpression originalSource, AST.SelectStatement selectStatement, AggregateData aggregateData, PreProcessorState selectStatementState)
        {
            selectStatement = ApplyAggregatesOnStatement(originalSource.Alias, selectStatement, aggregateData, selectStatementState);

            return new SourceExpression(selectStatement, originalSource.Alias, null, originalSource.BaseEntityExpansionRequired, null);
        }

        /// <summary>
        /// Builds the grouped form of one source's select. It keeps the columns the outer query
        /// groups on, adds a computed column per factored sub-expression and per aggregate part,
        /// adds a COUNT(1) factor column when needed, groups by every non-aggregate column that
        /// reads the source, applies the same steps to each union member and finally runs pushdown
        /// inside the result. As side effects it fills NewArguments, subExpressionReplacements and
        /// MultiplyFactorExpression.
        /// </summary>
        private AST.SelectStatement ApplyAggregatesOnStatement(string subqueryAlias, AST.SelectStatement selectStatement, AggregateData aggregateData, PreProcessorState selectState)
        {
            // If sub-query doesn't refer to any of the aggregates selected in the parent query don't
            // apply aggregate function.
            if (aggregateData.PropertiesInAggregates.Count == 0)
            {
                return selectStatement;
            }

            // The select list is rebuilt from scratch; sub-query columns that are neither grouped
            // on nor used by a pushed expression are dropped.
            var columns = new List<AST.ColumnExpression>();
            var groupByExpressions = new List<AST.SwqlExpression>();

            // Columns of group by columns must be in the select clause of a sub query
            foreach (var column in selectStatement.SelectClause.Columns)
            {
                // GroupByProperties holds the properties the outer query reads outside pushed
                // aggregates, so those columns stay available after the rewrite.
                if (aggregateData.GroupByProperties.Contains(column.PropertyRef))
                {
                    columns.Add(column);
                    CheckAndAddGroupByColumn(column, groupByExpressions);
                }
            }

            // New computed columns hang off the entity reference of the first select column, so
            // the select must have at least one column.
            EntityRef entityRef = selectStatement.SelectClause.Columns[0].PropertyRef.Parent;

            // Push all sub-expressions down to the sub-query
            foreach (Tuple<AST.SwqlExpression, IEnumerable<SwqlExpression>> subExpressionInfo in aggregateData.SubExpressions)
            {
                // Item1 is the template, the first of the textually equal expressions; Item2 holds
                // every occurrence that shares its text.
                AST.SwqlExpression subExpression = subExpressionInfo.Item1;
                // The lambda resolves a property reference to the sub-query column with the same
                // identity, so the template is rewritten in terms of the sub-query's own
                // expressions, and it throws when no such column exists.
                AST.ColumnExpression pushedDownColumn = CreateColumnFromSubExpression(
                                                            propertyReference => selectStatement.SelectClause.Columns.FirstOrDefault(column => column.PropertyRef.Identity.Equals(propertyReference.Identity)) ?? throw new InvalidOperationException($"Subquery column with '{propertyReference}' not found."),
                                                            selectState,
                                                            subExpression,
                                                            entityRef);

                // Each occurrence in the outer query is later replaced by a reference to this new
                // column through the sub-query alias.
                var storageRef = new StoragePropertyRefWrapper(pushedDownColumn.PropertyRef);
                var newPropertyExpression = new EntityExpression(new QualifiedName(subqueryAlias), pushedDownColumn.Alias, pushedDownColumn.ResultType, null, storageRef, null);

                foreach (AST.SwqlExpression expression in subExpressionInfo.Item2)
                {
                    subExpressionReplacements[expression] = newPropertyExpression;
                }

                columns.Add(pushedDownColumn);
                CheckAndAddGroupByColumn(pushedDownColumn, groupByExpressions);
            }

            // Push all aggregates down to sub-queries
            foreach (AggregateExpressionInfo node in aggregateData.AggregateExpressionInfos)
            {
                ColumnExpression[] aggregateColumns = GetNewColumns(node,
                                                                    propertyReference => selectStatement.SelectClause.Columns.FirstOrDefault(column => column.PropertyRef.Identity.Equals(propertyReference.Identity)) ?? throw new InvalidOperationException($"Subquery column with '{propertyReference}' not found."),
                                                                    selectState,
                                                                    entityRef);

                // Each new aggregate column is merged with an existing column whose expression is
                // equal. The outer arguments then refer, through the sub-query alias, to whichever
                // column was kept, so a merged column is read under its first alias.
                node.NewArguments = aggregateColumns.Select(newColumn => (newColumn, addedColumn: AddOrGetExisting(columns, newColumn)))
                                                    .Select(pair =>
                                                            {
                                                                var storageRef = new StoragePropertyRefWrapper(pair.addedColumn.PropertyRef);
                                                                return (AST.SwqlExpression)new EntityExpression(new QualifiedName(subqueryAlias), pair.addedColumn.Alias, pair.addedColumn.ResultType, null, storageRef, null);
                                                            })
                                                    .ToArray();
            }

            // The factor column counts the rows each group stands for. It is read as
            // ISNULL(column, 1), so a null count, such as one from an unmatched outer-join row,
            // weighs as one.
            if (multiplyFactorsNeeded)
            {
                var columnAlias = selectState.MakeColumnAlias();
                ColumnExpression countColumn = CreateMultiplyFactorColumn(columns[0].PropertyRef.Parent, columnAlias);

                columns.Add(countColumn);

                var storageRef = new StoragePropertyRefWrapper(countColumn.PropertyRef);
                var aggregateExpression = new EntityExpression(new QualifiedName(subqueryAlias), columnAlias, countColumn.ResultType, null, storageRef, null);

                aggregateData.MultiplyFactorExpression = new FunctionCallExpression("ISNULL", new AST.SwqlExpression[] { aggregateExpression, ConstantExpression.Make(ValueType.Int, "1", TypeInformation.Int32) }, countColumn.ResultType);
            }

            // TOP and DISTINCT of the sub-query are carried over unchanged.
            var resultingSelectClause = new SelectClause(selectStatement.SelectClause.Top, selectStatement.SelectClause.Distinct, columns);

            // Push down aggregates on all union clauses.
            var newUnions = selectStatement.Unions.Select(u => this.ApplyAggregatesToUnion(u, aggregateData, selectStatement.SelectClause, selectState.SubQueries[u.Select.Tag]));

            GroupByClause newGroupBy = null;
            // With no grouped columns, the sub-query gets no GROUP BY and returns a single
            // aggregate row.
            if (groupByExpressions.Count > 0)
            {
                newGroupBy = new GroupByClause(new[] { new GroupingSet(groupByExpressions) });
            }

            // FROM, WHERE, ORDER BY, WITH, RETURN and the tag are kept; the tag lets
            // ProcessSubQuery find the matching state.
            var resultingSelect = new SelectStatement(resultingSelectClause,
                                                      selectStatement.FromClause,
                                                      selectStatement.WhereClause,
                                                      newGroupBy,
                                                      selectStatement.OrderBy,
                                                      newUnions,
                                                      selectStatement.Withs,
                                                      selectStatement.Return,
                                                      selectStatement.Tag,
                                                      selectStatement.ResultType);

            // Pushdown then runs again inside the rewritten sub-query, and its column remaps are
            // merged into this instance.
            return this.ProcessSubQuery(subqueryAlias, resultingSelect);
        }

        /// <summary>
        /// Builds a computed column for one factored sub-expression from a fresh alias and a
        /// ComputedPropertyRef under the given entity reference, typed like the template. Each
        /// property in the template is replaced by the expression of the matching sub-query column;
        /// for example, F(a.Name) over a sub-query column Name defined as t.Name becomes F(t.Name)
        /// under the new alias.
        /// </summary>
        private static AST.ColumnExpression CreateColumnFromSubExpression(Func<PropertyRef, AST.ColumnExpression> columnByPropertyRef, PreProcessorState selectState, AST.SwqlExpression subExpressionTemplate, AST.EntityRef entityRefForNewColumnPropertyRefs)
        {
            var columnAlias = selectState.MakeColumnAlias();
            var columnPropertyRef = new ComputedPropertyRef(columnAlias)
                                    {
                                        Parent = entityRefForNewColumnPropertyRefs,
                                        ConceptualPropertyType = subExpressionTemplate.ResultType,
                                        OutputName = columnAlias
                                    };
            var subqueryExpander = new SubqueryColumnExpander(columnByPropertyRef);
            AST.SwqlExpression expandedExpression = subExpressionTemplate.Accept(subqueryExpander);

            var newColumn = new AST.ColumnExpression(expandedExpression, columnAlias, columnPropertyRef, null, expandedExpression.ResultType, null);

            return newColumn;
        }

        /// <summary>
        /// Repeats the outer rewrite for one union member and registers no replacements and no
        /// NewArguments. Columns are matched by position: the property of the outer column at index
        /// i decides whether union column i is kept, and a property lookup returns the union column
        /// at the index of the outer column with that identity.
        /// </summary>
        private AST.UnionClause ApplyAggregatesToUnion(AST.UnionClause union, AggregateData aggregateData, SelectClause parentSelectClause, PreProcessorState unionState)
        {
            SelectStatement select = union.Select;
            var columns = new List<AST.ColumnExpression>();
            var groupByExpressions = new List<AST.SwqlExpression>();
            int index = 0;

            // Columns of group by columns must be in the select clause of a sub query
            foreach (var column in select.SelectClause.Columns)
            {
                // Example: with outer columns [Id, Name] and Name grouped on, union column 1 is
                // kept, whatever its own property is.
                if (aggregateData.GroupByProperties.Contains(parentSelectClause.Columns[index].PropertyRef))
                {
                    columns.Add(column);
                    CheckAndAddGroupByColumn(column, groupByExpressions);
                }

                index++;
            }

            EntityRef entityRef = select.SelectClause.Columns[0].PropertyRef.Parent;

            Func<PropertyRef, AST.ColumnExpression> columnByPropertyRef = propertyReference =>
            {
                var column = parentSelectClause.Columns.Select((parentColumn, i) =>
                                                               {
                                                                   if (!parentColumn.PropertyRef.Identity.Equals(propertyReference.Identity))
                                                                   {
                                                                       return null;
                                                                   }

                                                                   return select.SelectClause.Columns[i];
                                                               })
                                               .FirstOrDefault(unionColumn => unionColumn != null);

                return column ?? throw new InvalidOperationException($"Subquery column '{propertyReference}' not found.");
            };

            // Push all sub-expressions down to the sub-query
            foreach (Tuple<AST.SwqlExpression, IEnumerable<SwqlExpression>> subExpressionInfo in aggregateData.SubExpressions)
            {
                AST.SwqlExpression subExpression = subExpressionInfo.Item1;
                AST.ColumnExpression pushedDownColumn = CreateColumnFromSubExpression(columnByPropertyRef, unionState, subExpression, entityRef);
                columns.Add(pushedDownColumn);
                CheckAndAddGroupByColumn(pushedDownColumn, groupByExpressions);
            }

            // Push all aggregates down to sub-queries
            foreach (AggregateExpressionInfo node in aggregateData.AggregateExpressionInfos)
            {
                foreach (ColumnExpression newColumn in GetNewColumns(node,columnByPropertyRef, unionState, entityRef))
                {
                    AddOrGetExisting(columns, newColumn);
                }
            }

            // The factor column is appended after the aggregate columns, just as in the outer
            // select.
            if (multiplyFactorsNeeded)
            {
                var columnAlias = unionState.MakeColumnAlias();
                ColumnExpression countColumn = CreateMultiplyFactorColumn(columns[0].PropertyRef.Parent, columnAlias);

                columns.Add(countColumn);
            }

            var resultingSelectClause = new SelectClause(select.SelectClause.Top, select.SelectClause.Distinct, columns);

            // Push down aggregates on all union clauses.
            var innerNewUnions = select.Unions.Select(u => this.ApplyAggregatesToUnion(u, aggregateData, parentSelectClause, unionState.SubQueries[u.Select.Tag]));

            GroupByClause newGroupBy = null;
            if (groupByExpressions.Count > 0)
            {
                newGroupBy = new GroupByClause(new[] { new GroupingSet(groupByExpressions) });
            }

            var resultingSelect = new SelectStatement(resultingSelectClause,
                                                      select.FromClause,
                                                      select.WhereClause,
                                                      newGroupBy,
                                                      select.OrderBy,
                                                      innerNewUnions,
                                                      select.Withs,
                                                      select.Return,
                                                      select.Tag,
                                                      select.ResultType);

            // The union keeps its DISTINCT setting.
            return new AST.UnionClause(resultingSelect, union.IsDistinct);
        }

        /// <summary>
        /// A column becomes a grouping key if it is a plain entity reference, or any other
        /// expression that reads at least one entity and is neither an aggregate nor a list.
        /// Constants and aggregate columns are never grouped on, and an equal expression is added
        /// only once.
        /// </summary>
        private void CheckAndAddGroupByColumn(ColumnExpression column, List<SwqlExpression> groupByExpressions)
        {
            if (column.Expression.ExpressionKind == ExpressionKind.Entity
                || ((column.Expression.ExpressionKind != ExpressionKind.Aggregate)
                     && (column.Expression.ExpressionKind != ExpressionKind.List)
                     && EntityRefFinder.FindEntityRefs(column.Expression).Count > 0))
            {
                if (!groupByExpressions.Contains(column.Expression))
                {
                    groupByExpressions.Add(column.Expression);
                }
            }
        }

        /// <summary>
        /// Returns the first column whose expression is equal, or else appends and returns the new
        /// column; callers must use the alias of the returned column.
        /// </summary>
        private static ColumnExpression AddOrGetExisting(List<AST.ColumnExpression> columns, ColumnExpression newColumn)
        {
            var existingColumn = columns.FirstOrDefault(c => c.Expression.Equals(newColumn.Expression));
            if (existingColumn != null)
            {
                return existingColumn;
            }

            columns.Add(newColumn);
            return newColumn;
        }

        /// <summary>
        /// Builds an Int32 COUNT(1) column under the given alias, which counts the original rows
        /// grouped into each sub-query row.
        /// </summary>
        private static ColumnExpression CreateMultiplyFactorColumn(EntityRef entityRef, string columnAlias)
        {
            var countColumnPropertyRef = new ComputedPropertyRef(columnAlias)
                                         {
                                             Parent = entityRef,
                                             ConceptualPropertyType = TypeInformation.Int32,
                                             OutputName = columnAlias
                                         };

            var countarg = ConstantExpression.Make(ValueType.Int, "1", TypeInformation.Int32);

            AST.AggregateExpression countAggregate = new AST.AggregateExpression("COUNT", countarg, false, TypeInformation.Int32);

            return new ColumnExpression(countAggregate, columnAlias, countColumnPropertyRef, null, GetAggregateOutputType("COUNT", countarg), null);
        }

        /// <summary>
        /// Turns a recorded aggregate into its outer form using NewArguments. COUNT becomes a SUM
        /// of counts, normally wrapped in ISNULL(..., 0); AVG on a pushed source becomes a division
        /// of two SUMs; any other function keeps its name and takes the first new argument. With no
        /// new arguments, the node is returned unchanged.
        /// </summary>
        private static AST.SwqlExpression GetReplacement(AST.AggregateExpression aggregate, AggregateExpressionInfo aggregateInfo)
        {
            if ((aggregateInfo.NewArguments == null)
                || (aggregateInfo.NewArguments.Length == 0))
            {
                return aggregate;
            }

            switch (aggregate.FunctionName.ToUpperInvariant())
            {
                // Example: COUNT(a.x) pushed into sub-query sq, whose column c is COUNT(x),
                // becomes ISNULL(SUM(sq.c), 0), so an input with no rows yields 0 rather than
                // NULL.
                case "COUNT":
                    var countarg = aggregateInfo.NewArguments[0];
                    // Source is null for aggregates that were not attached to a source, and these
                    // skip the CASE wrapping.
                    if (aggregateInfo.Source != null && aggregateInfo.Source.NewSource.Expression.ExpressionKind != ExpressionKind.Select)
                    {
                        // COUNT on an entity source is rewritten to SUM(CASE WHEN expr IS NULL THEN 0 ELSE <new argument> END).
                        countarg = new SearchedCaseExpression(new[]
                        {
                            new WhenClause(
                                new UnaryExpression(UnaryOperator.IsNull, aggregate.Arguments, aggregate.ResultType),
                                ConstantExpression.Make(ValueType.Int, "0", TypeInformation.Int32),
                                default(TypeInformation))
                        },
                        countarg,
                        TypeInformation.Int32);
                    }

                    TypeInformation outputType = GetAggregateOutputType("SUM", countarg);
                    AST.SwqlExpression newAggregateCount = new AST.AggregateExpression("SUM", countarg, false, outputType);

                    // Inside an ISNULL, the enclosing call already supplies a default, so no
                    // second ISNULL is added.
                    if (!aggregateInfo.IsInIsNullExpression)
                    {
                        newAggregateCount = new FunctionCallExpression("ISNULL", new SwqlExpression[] { newAggregateCount, ConstantExpression.Make(ValueType.Int, "0", TypeInformation.Int32) }, outputType);
                    }

                    return newAggregateCount;
                case "AVG":
                    // AVG is rewritten to SUM / SUM only when it is pushed down to a sub-query
                    if (aggregateInfo.Source.NewSource.Expression.ExpressionKind != ExpressionKind.Select)
                    {
                        return aggregate;
                    }

                    // Argument 0 is the inner SUM column and argument 1 the inner COUNT column, in
                    // the order GetNewColumns returns them. Example: groups with (sum 10, count 4)
                    // and (sum 5, count 1) give 15 / 5 = 3. The quotient takes the type of the
                    // first SUM.
                    var avgarg1 = aggregateInfo.NewArguments[0];
                    var newAggregateAvg1 = new AST.AggregateExpression("SUM", avgarg1, false, GetAggregateOutputType("SUM", avgarg1));

                    var avgarg2 = aggregateInfo.NewArguments[1];
                    var newAggregateAvg2 = new AST.AggregateExpression("SUM", avgarg2, false, GetAggregateOutputType("SUM", avgarg2));
                    return new BinaryExpression(ExpressionKind.Divide, newAggregateAvg1, newAggregateAvg2, false, newAggregateAvg1.ResultType);
                // For MIN, MAX and SUM the output type is recomputed from the new argument with
                // the SUM rules, and a new node is built only when the argument object or that
                // type differs.
                default:
                    var sumargn = aggregateInfo.NewArguments[0];
                    var resultTypeOfSum = GetAggregateOutputType("SUM", sumargn);

                    if (!ReferenceEquals(sumargn, aggregate.Arguments) || resultTypeOfSum != aggregate.ResultType)
                    {
                        return new AST.AggregateExpression(aggregate.FunctionName, sumargn, false, resultTypeOfSum);
                    }

                    return aggregate;
            }
        }

        /// <summary>
        /// Maps one aggregate to the sub-query columns that compute its parts. Only AVG needs two,
        /// a SUM and then a COUNT, each with its own alias. Names are compared upper-cased, so
        /// letter case does not matter.
        /// </summary>
        private static ColumnExpression[] GetNewColumns(AggregateExpressionInfo aggregateInfo, Func<PropertyRef, ColumnExpression> columnByPropertyRef, PreProcessorState selectState, EntityRef entityRefForNewColumnPropertyRefs)
        {
            switch (aggregateInfo.Aggregate.FunctionName.ToUpperInvariant())
            {
                case "COUNT":
                    return new[] { CreateAggregate("COUNT", aggregateInfo, columnByPropertyRef, selectState.MakeColumnAlias(), entityRefForNewColumnPropertyRefs) };
                case "MAX":
                    return new[] { CreateAggregate("MAX", aggregateInfo, columnByPropertyRef, selectState.MakeColumnAlias(), entityRefForNewColumnPropertyRefs) };
                case "MIN":
                    return new[] { CreateAggregate("MIN", aggregateInfo, columnByPropertyRef, selectState.MakeColumnAlias(), entityRefForNewColumnPropertyRefs) };
                case "SUM":
                    return new[] { CreateAggregate("SUM", aggregateInfo, columnByPropertyRef, selectState.MakeColumnAlias(), entityRefForNewColumnPropertyRefs) };
                case "AVG":
                    var sum = CreateAggregate("SUM", aggregateInfo, columnByPropertyRef, selectState.MakeColumnAlias(), entityRefForNewColumnPropertyRefs);
                    var cnt = CreateAggregate("COUNT", aggregateInfo, columnByPropertyRef, selectState.MakeColumnAlias(), entityRefForNewColumnPropertyRefs);
                    return new[] { sum, cnt };
                default:
                    throw new InvalidOperationException($"Aggregate function {aggregateInfo.Aggregate.FunctionName.ToUpperInvariant()} is not supported.");
            }
        }

        /// <summary>
        /// Builds one aggregate column. The argument is expanded into sub-query column expressions;
        /// if none of those contain aggregates, the expansion is wrapped in the named aggregate and
        /// keeps DISTINCT. The property type comes from the named aggregate applied to the original
        /// argument.
        /// </summary>
        private static ColumnExpression CreateAggregate(string aggregateName, AggregateExpressionInfo aggregateInfo, Func<PropertyRef, ColumnExpression> columnByPropertyRef, string columnAlias, EntityRef entityRefForNewColumnPropertyRef)
        {
            TypeInformation columnType = GetAggregateOutputType(aggregateName, aggregateInfo.Aggregate.Arguments);
            var columnPropertyRef = new ComputedPropertyRef(columnAlias)
                                    {
                                        Parent = entityRefForNewColumnPropertyRef,
                                        ConceptualPropertyType = columnType,
                                        OutputName = columnAlias
                                    };

            // Expand the aggregate argument with the expressions of the sub-query columns
            SubqueryColumnExpander subqueryExpander = new SubqueryColumnExpander(columnByPropertyRef);
            SwqlExpression expandedExpression = aggregateInfo.Aggregate.Arguments.Accept(subqueryExpander);

            // When the expanded columns already contain aggregates, MIN, MAX and SUM keep the
            // expansion as it is, without another aggregate around it.
            if (!subqueryExpander.AggregateFunctionsInjected)
            {
                expandedExpression = new AST.AggregateExpression(aggregateName, expandedExpression, aggregateInfo.Aggregate.IsDistinct, columnType);
            }
            else if ("COUNT".Equals(aggregateName, StringComparison.OrdinalIgnoreCase))
            {
                if (expandedExpression is AST.AggregateExpression ag
                    && "COUNT".Equals(ag.FunctionName, StringComparison.OrdinalIgnoreCase))
                {
                    // A COUNT of an inner COUNT counts one value per row, so it is replaced with the constant 1.
                    expandedExpression = new ConstantExpression(ValueType.Int, "1", TypeInformation.Int32);
                }
                else
                {
                    //CASE <subexpression> WHEN NULL THEN 0 ELSE 1 END

                    WhenClause[] whenClauses =
                    {
                        new WhenClause(new ConstantExpression(ValueType.NULL, "NULL", TypeInformation.NullType), new ConstantExpression(ValueType.Int, "0", TypeInformation.Int32), default(TypeInformation))
                    };

                    expandedExpression = new SimpleCaseExpression(expandedExpression, whenClauses, new ConstantExpression(ValueType.Int, "1", TypeInformation.Int32), default(TypeInformation));
                }
            }

            AST.ColumnExpression newColumn = new AST.ColumnExpression(expandedExpression, columnAlias, columnPropertyRef, null, expandedExpression.ResultType, null);
            return newColumn;
        }

        /// <summary>
        /// Get output type produced by specified aggregate.
        /// </summary>
        /// <param name="aggregateName">The aggregate name.</param>
        /// <param name="argument">The argument expression.</param>
        /// <returns>Conceptual type produced by specified aggregate.</returns>
        /// <exception cref="InvalidOperationException">Aggregate <paramref name="aggregateName"/> or the type of its argument is not supported.</exception>
        private static TypeInformation GetAggregateOutputType(string aggregateName, SwqlExpression argument)
        {
            // Names are matched upper-cased. Integer types narrower than Int64 widen to Int32 for
            // SUM and AVG, so SUM over Int16 gives Int32, while SUM over Int64 or Decimal keeps
            // the argument type. AVG accepts only Byte, Int16, Int32, Int64, Decimal and Single,
            // and throws on any other type.
            switch (aggregateName.ToUpperInvariant())
            {
                case "COUNT":
                    return TypeInformation.Int32;
                case "MIN":
                case "MAX":
                    return argument.ResultType;

                case "AVG":
                    switch (argument.ResultType.DataType)
                    {
                        case DataType.Byte:
                        case DataType.Int16:
                        case DataType.Int32:
                            return TypeInformation.Int32;

                        case DataType.Int64:
                            return TypeInformation.Int64;

                        case DataType.Decimal:
                            return TypeInformation.Decimal;

                        case DataType.Single:
                            return TypeInformation.Single;

                        default:
                            throw new InvalidOperationException(string.Format("Type '{0}' not supported by AVG aggregate", argument.ResultType));
                    }

                case "SUM":
                    switch (argument.ResultType.DataType)
                    {
                        case DataType.Byte:
                        case DataType.Int16:
                        case DataType.Int32:
                            return TypeInformation.Int32;

                        default:
                            return argument.ResultType;
                    }
                default:
                    throw new InvalidOperationException(string.Format("Aggregate function {0} is not supported.", aggregateName));
            }
        }

        /// <summary>
        /// Registers every FROM source and then every join source, and records the providers that
        /// could run each one: all providers of a sub-query that can itself run by pass-through, or
        /// the provider of an entity's table if the catalog knows it. A source that fails these
        /// checks still gets an entry, with an empty provider list.
        /// </summary>
        private void CollectSources(SelectStatement select, PreProcessorState selectState)
       {
            // Collect all sources, either inline view or entity.
            select.FromClause.Sources
                .Concat(select.FromClause.Joins.Select(j => j.Source))
                .ForEach(source =>
                         {
                             AggregateData data = AddOrGetExistingAggregateData(source);

                             switch (source.Expression.ExpressionKind)
                             {
                                 case ExpressionKind.Select:
                                     var subQuery = (AST.SelectStatement)source.Expression;
                                     PreProcessorState subQueryState = selectState.SubQueries[subQuery.Tag];
                                     if (!PassThroughEvaluator.CanExecuteUsingPassThrough(dataProviderCatalog, subQueryState, subQuery, true))
                                     {
                                         // Sub-query cannot be executed using pass-through.
                                         break;
                                     }

                                     data.DataProviders.AddRange(subQueryState.Providers);
                                     break;
                                 case ExpressionKind.Entity:
                                     if (!dataProviderCatalog.TryGetDataProvider(source.EntityRef.Table.ProviderName, out IDataProvider dataProvider))
                                     {
                                         break;
                                     }

                                     data.DataProviders.Add(dataProvider);
                                     break;
                                 default:
                                     throw new InvalidOperationException($"Unexpected source expression kind '{source.Expression.ExpressionKind}'.");
                             }
                         });
        }

        /// <summary>
        /// Finds the aggregates in the whole statement, since it is called with the statement
        /// itself, and sorts them. Aggregates with a NULL-typed argument and DISTINCT aggregates
        /// are ignored; aggregates whose arguments read properties of one source are attached to
        /// that source; the rest go to nonPushableAggregateInfo. Every aggregate that is kept is
        /// registered in aggregatesToReplace.
        /// </summary>
        private void CollectAggregates(AST.SelectStatement select, AST.SwqlExpression expression)
        {
            AggregateExpressionFinder.FindAggregates(expression,
                                                     (finder, aggregate) =>
                                                     {
                                                         if (aggregate.Arguments.ResultType == TypeInformation.NullType)
                                                         {
                                                             return;
                                                         }

                                                         AggregateExpressionInfo aggregateInfo = GetAggregateInfo(select, aggregate, out AST.SourceExpression source, out HashSet<PropertyRef> propertyRefs);

                                                         if (aggregateInfo == null)
                                                         {
                                                             if (aggregate.IsDistinct)
                                                             {
                                                                 return;
                                                             }

                                                             aggregateInfo = new AggregateExpressionInfo { Aggregate = aggregate };
                                                         }

                                                         // The finder's parent shows whether the aggregate
                                                         // sits directly inside ISNULL, which GetReplacement
                                                         // uses to avoid adding a second ISNULL.
                                                         aggregateInfo.IsInIsNullExpression = IsIsNull(finder.PeekParent());

                                                         aggregatesToReplace[aggregateInfo.Aggregate] = aggregateInfo;

                                                         // Aggregates that failed inspection arrive with null
                                                         // references, and aggregates over constants only
                                                         // arrive with an empty set; both end up here.
                                                         if ((propertyRefs == null) || (propertyRefs.Count == 0))
                                                         {
                                                             nonPushableAggregateInfo.Add(aggregateInfo);
                                                             return;
                                                         }

                                                         var data = AddOrGetExistingAggregateData(source);
                                                         aggregateInfo.Source = data.Source;
                                                         data.AggregateExpressionInfos.Add(aggregateInfo);
                                                         // Properties are merged by identity, ignoring case,
                                                         // through the comparer of the set.
                                                         data.PropertiesInAggregates.UnionWith(propertyRefs);
                                                     },
                                                     null,
                                                     null);
        }

        /// <summary>
        /// Creates the entry for a source on first use and returns it afterwards; entries are keyed
        /// by the source node itself.
        /// </summary>
        private AggregateData AddOrGetExistingAggregateData(SourceExpression source)
        {
            if (!queryAggregateInfo.TryGetValue(source, out AggregateData data))
            {
                data = new AggregateData { Source = new SourceInfo { OriginalSource = source } };
                queryAggregateInfo[source] = data;
            }

            return data;
        }

        /// <summary>
        /// True only for a direct call to a function named ISNULL in any letter case; a null
        /// expression means the aggregate has no parent.
        /// </summary>
        private static bool IsIsNull(SwqlExpression expression)
        {
            return (expression != null)
                && (expression.ExpressionKind == ExpressionKind.FunctionCall)
                && ((FunctionCallExpression)expression).FunctionName.Equals("ISNULL", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Passes the joins, WHERE, GROUP BY, HAVING, select columns and ORDER BY to a factorizer
        /// that collects, per source alias, the sub-expressions it assigns to that source. Plain
        /// property references become grouping properties of the source. Other sub-expressions are
        /// grouped by their text, so that equal ones are computed once in the sub-query.
        /// </summary>
        private void CollectGroupByExpressions(AST.SelectStatement select)
        {
            var factorizer = new SourceAliasFactorizer(this, select);
            // The finder hands the value expressions it finds in join conditions and in the WHERE
            // clause to the factorizer.
            var valueExpressionFinder = new ValueExpressionFinder(factorizer.Factorize);

            // Join conditions are factorized as well, because the columns they refer to
            // must be grouped by in the pushed down sub-queries.
            select.FromClause.Joins.Select(j => j.OnFragment).ForEach(valueExpressionFinder.Find);

            // Collect all value expressions in the where clause.
            valueExpressionFinder.Find(select.WhereClause);

            select.GroupBy.GroupingSets.SelectMany(groupingSet => groupingSet.Expressions).ForEach(factorizer.Factorize);
            if (select.GroupBy.Having.IsDefined)
            {
                factorizer.Factorize(select.GroupBy.Having.Expression);
            }

            select.SelectClause.Columns.Select(column => column.Expression).ForEach(factorizer.Factorize);

            // Order by must be also factorized
            select.OrderBy.Columns.Select(orderByColumn => orderByColumn.Expression).ForEach(factorizer.Factorize);

            // Keys are source aliases, compared by the factorizer without regard to case.
            foreach (var data in factorizer.FactorSubExpressions)
            {
                string sourceAlias = data.Key;
                var factorSubExpressions = data.Value;
                var source = select.FromClause.GetSourceForAlias(sourceAlias);
                if (source == null)
                {
                    // Aliases that are not sources of this statement are skipped.
                    continue;
                }

                var aggregateData = AddOrGetExistingAggregateData(source);

                // Keep track of all group-by properties
                factorSubExpressions.RemoveAll(factorSubExpression =>
                                               {
                                                   // Only entity expressions with a property reference
                                                   // are taken out of the list. Their property, plus
                                                   // every property it maps to through nested
                                                   // sub-queries, becomes a grouping property of the
                                                   // source.
                                                   if (factorSubExpression.ExpressionKind != ExpressionKind.Entity)
                                                   {
                                                       return false;
                                                   }

                                                   var expression = (EntityExpression)factorSubExpression;
                                                   if (expression.PropertyRef == null)
                                                   {
                                                       return false;
                                                   }

                                                   AddPropertyRefsInSet(expression.PropertyRef, aggregateData.GroupByProperties);
                                                   return true;
                                               });

                // Example: F(a.x) and f(a.x) have equal ToString text when case is ignored, so
                // they form one group whose first member is the template, and both occurrences are
                // replaced by the same new column.
                aggregateData.SubExpressions = factorSubExpressions.GroupBy(e => e.ToString(), StringComparer.OrdinalIgnoreCase)
                                                                   .Select(g => Tuple.Create(g.First(), (IEnumerable<SwqlExpression>)g));
            }
        }

        /// <summary>
        /// Called by SubExpressionReplacer for each expression it visits.
        /// </summary>
        private bool TryReplaceSubExpression(SwqlExpression expression, out SwqlExpression replacement)
        {
            return subExpressionReplacements.TryGetValue(expression, out replacement);
        }

        /// <summary>
        /// Adds the reference and then each target it maps to through SubQueryPropertyRef. The walk
        /// stops at a reference that is not a SubQueryPropertyRef, or at one the set already holds,
        /// so a repeated reference also ends it.
        /// </summary>
        private static void AddPropertyRefsInSet(PropertyRef pRef, HashSet<PropertyRef> set)
        {
            while (pRef != null
                   && set.Add(pRef))
            {
                var subPRef = pRef as SubQueryPropertyRef;

                // Cannot be explicit cast!
                pRef = subPRef?.TargetPropertyRef;
            }
        }

        /// <summary>
        /// Decides whether one aggregate can be pushed: it must not be DISTINCT, its arguments must
        /// read a single source with no sub-queries, and if that source is a sub-query, the
        /// sub-query or at least one of its union members must be free of aggregates, GROUP BY and
        /// HAVING. It returns null otherwise. On success the out parameters carry the source, null
        /// when the arguments read no source, and the property references.
        /// </summary>
        private static AggregateExpressionInfo GetAggregateInfo(SelectStatement select, AST.AggregateExpression aggregate, out SourceExpression source, out HashSet<PropertyRef> targetPropertyRefs)
        {
            source = null;
            targetPropertyRefs = null;
            if (aggregate.IsDistinct)
            {
                return null;
            }

            var aggregateExpressionInspector = new AggregateExpressionInspector();
            aggregate.Arguments.Accept(aggregateExpressionInspector);
            if (!aggregateExpressionInspector.IsPushable)
            {
                return null;
            }

            if (aggregateExpressionInspector.SourceAlias != null)
            {
                source = select.FromClause.GetSourceForAlias(aggregateExpressionInspector.SourceAlias);
                if (source.Expression.ExpressionKind == ExpressionKind.Select)
                {
                    AST.SelectStatement subQuery = (AST.SelectStatement)source.Expression;
                    if (!IsSubQueryEligibleToPushdown(subQuery))
                    {
                        // The sub-query may still be eligible through one of its unions.
                        if (!subQuery.Unions.Select(n => n.Select).Any(IsSubQueryEligibleToPushdown))
                        {
                            return null;
                        }
                    }
                }
            }

            targetPropertyRefs = aggregateExpressionInspector.PropertyRefs;
            return new AggregateExpressionInfo { Aggregate = aggregate };
        }

        /// <summary>
        /// True when the select has no aggregates in its select list, no GROUP BY and no HAVING.
        /// </summary>
        private static bool IsSubQueryEligibleToPushdown(AST.SelectStatement select)
        {
            return (!select.SelectClause.AggregateDefined)
                   && (!select.GroupBy.IsDefined)
                   && (!select.GroupBy.Having.IsDefined);
        }

        /// <summary>
        /// Runs a fresh AggregatePushdown on a nested select with that select's own state, then
        /// copies the child's column remaps into this instance's transformer, keyed by the old
        /// property reference and pointing at the given source alias, the column alias and the
        /// target of the SubQueryPropertyRef. Existing remaps win over new ones, and a child column
        /// whose reference is not a SubQueryPropertyRef makes the cast throw.
        /// </summary>
        private SelectStatement ProcessSubQuery(string subQuerySourceAlias, SelectStatement subQuery)
        {
            PreProcessorState subQueryState = state.SubQueries[subQuery.Tag];

            var aggregatePushdown = new AggregatePushdown(dataProviderCatalog);
            var newSubQuery = aggregatePushdown.Process(subQuery, subQueryState);

            foreach (KeyValuePair<PropertyRef, ColumnExpression> pair in aggregatePushdown.colRemap)
            {
                if (!subQueryTransformer.PropertyRefRemap.ContainsKey(pair.Key))
                {
                    SubQueryPropertyRef subqueryPropertyRef = (SubQueryPropertyRef)pair.Value.PropertyRef;

                    subQueryTransformer.PropertyRefRemap[pair.Key] = new SubQueryTransformer.RemapInfo
                                                                     {
                                                                         TableAlias = subQuerySourceAlias,
                                                                         ColumnAlias = pair.Value.Alias,
                                                                         PropertyRef = subqueryPropertyRef.TargetPropertyRef
                                                                     };
                }
            }

            return newSubQuery;
        }

        /// <summary>
        /// One instance is shared by an AggregateData entry and all of its
        /// AggregateExpressionInfos, so the NewSource set in Visit(SourceExpression) is visible
        /// from each aggregate.
        /// </summary>
        private class SourceInfo
        {
            /// <summary>Indicates if entity or sub-query is eligible to aggregate push down.</summary>
            public bool IsApplicable { get; set; }

            /// <summary>Original source.</summary>
            public SourceExpression OriginalSource { get; set; }

            /// <summary>New source - modified because aggregate push down.</summary>
            public SourceExpression NewSource { get; set; }
        }

        private class AggregateExpressionInfo
        {
            /// <summary>Actual aggregate.</summary>
            public AST.AggregateExpression Aggregate { get; set; }

            /// <summary>Processed arguments of newly formed aggregate.</summary>
            public SwqlExpression[] NewArguments { get; set; }

            /// <summary>
            /// The shared info of the source; null for aggregates that were not attached to a
            /// source.
            /// </summary>
            public SourceInfo Source { get; set; }

            /// <summary>
            /// True when the direct parent of the aggregate is an ISNULL call.
            /// </summary>
            public bool IsInIsNullExpression { get; set; }
        }

        private class AggregateData
        {
            public readonly List<IDataProvider> DataProviders = new List<IDataProvider>();
            /// <summary>
            /// Properties read by this source's pushable aggregates; an empty set means nothing is
            /// pushed for the source.
            /// </summary>
            public readonly HashSet<PropertyRef> PropertiesInAggregates = new HashSet<PropertyRef>(PropertyRefIdentityComparer.Instance);
            public readonly List<AggregateExpressionInfo> AggregateExpressionInfos = new List<AggregateExpressionInfo>();

            /// <summary>
            /// Properties the outer query reads outside pushed aggregates; the matching sub-query
            /// columns are kept and grouped on.
            /// </summary>
            public readonly HashSet<PropertyRef> GroupByProperties = new HashSet<PropertyRef>(PropertyRefIdentityComparer.Instance);

            public SourceInfo Source { get; set; }
            /// <summary>
            /// ISNULL(alias.factorColumn, 1) once the sub-query has a factor column; null
            /// otherwise.
            /// </summary>
            public SwqlExpression MultiplyFactorExpression { get; set; }
            /// <summary>
            /// Pairs of template and all occurrences. It defaults to an empty sequence, so sources
            /// without factored expressions can be iterated without a null check.
            /// </summary>
            public IEnumerable<Tuple<SwqlExpression, IEnumerable<SwqlExpression>>> SubExpressions { get; set; } = Enumerable.Empty<Tuple<SwqlExpression, IEnumerable<SwqlExpression>>>();
        }

        /// <summary>
        /// Factorizes expressions by source alias, ignoring case.
        /// </summary>
        private class SourceAliasFactorizer : ExpressionFactorizer<string>
        {
            private readonly AggregatePushdown pushdown;
            private readonly SelectStatement select;

            public SourceAliasFactorizer(AggregatePushdown pushdown, SelectStatement select)
                : base(StringComparer.OrdinalIgnoreCase)
            {
                this.pushdown = pushdown;
                this.select = select;
            }

            /// <summary>
            /// An entity reference belongs to its entity alias when one is defined.
            /// </summary>
            protected override bool TryGetFactorIdFor(EntityExpression entityExpression, out string factorId)
            {
                factorId = entityExpression.Entity;
                return entityExpression.EntityDefined;
            }

            /// <summary>
            /// Nested selects never get a factor id.
            /// </summary>
            protected override bool TryGetFactorIdFor(SelectStatement selectStatement, out string factorId)
            {
                factorId = null;
                return false;
            }

            /// <summary>
            /// A function may go into a source's sub-query only if its alias is a source of this
            /// select and every pass-through provider of that source marks the function as
            /// pass-through. An empty provider list allows it, because All is true on an empty
            /// sequence, and Grouping() is never allowed.
            /// </summary>
            protected override bool IsFunctionFactorizableWithFactorId(string functionName, string factorIdOfArgumentExpressions)
            {
                // Disable push down of Grouping()
                if ("Grouping".Equals(functionName, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                SourceExpression source = select.FromClause.GetSourceForAlias(factorIdOfArgumentExpressions);
                if (source != null)
                {
                    var passThroughProviders = pushdown.AddOrGetExistingAggregateData(source)?.DataProviders;
                    if (passThroughProviders == null)
                    {
                        return true;
                    }

                    return passThroughProviders.All(dp => pushdown.dataProviderCatalog.GetFunction(dp, functionName, out FunctionInfo fi) && fi.SupportsPassthrough);
                }

                return false;
            }

            /// <summary>
            /// Arguments of aggregates attached to a source are skipped, because those aggregates
            /// are computed by the sub-query's aggregate columns rather than by factored
            /// sub-expressions.
            /// </summary>
            protected override bool SkipAggregateArgumentExpression(AST.AggregateExpression aggregateExpression)
            {
                return pushdown.aggregatesToReplace.TryGetValue(aggregateExpression, out var info)
                       && info.Source != null;
            }
        }

        /// <summary>
        /// Checks an aggregate argument. It stays pushable only if every entity reference has a
        /// property reference, every reference uses the same alias ignoring case, and no nested
        /// select appears. Property references are collected together with their sub-query targets.
        /// </summary>
        private class AggregateExpressionInspector : DefaultSwqlExpressionVisitor
        {
            public bool IsPushable { get; private set; } = true;
            public string SourceAlias { get; private set; }
            public HashSet<PropertyRef> PropertyRefs { get; } = new HashSet<PropertyRef>();

            internal override void Visit(AST.SelectStatement statement)
            {
                IsPushable = false;
            }

            internal override void Visit(EntityExpression entityExpression)
            {
                if (entityExpression.PropertyRef == null)
                {
                    IsPushable = false;
                    return;
                }

                // The first entity reference fixes the alias. Example: a.x + A.y keeps alias a,
                // while a.x + b.y clears it and marks the argument as not pushable, and it stays
                // that way for any later references.
                if (PropertyRefs.Count == 0)
                {
                    SourceAlias = entityExpression.Entity;
                }
                else if (!string.Equals(SourceAlias, entityExpression.Entity, StringComparison.OrdinalIgnoreCase))
                {
                    IsPushable = false;
                    SourceAlias = null;
                }

                if (SourceAlias != null)
                {
                    AddPropertyRefsInSet(entityExpression.PropertyRef, PropertyRefs);
                }
            }
        }

        /// <summary>
        /// Copies an expression, replacing each entity reference with the expression of the
        /// sub-query column that the callback finds for its property; the callback throws when
        /// nothing matches.
        /// </summary>
        private class SubqueryColumnExpander : ParseTreeDuplicator
        {
            private readonly Func<PropertyRef, ColumnExpression> columnByPropertyRef;
            public bool AggregateFunctionsInjected { get; private set; }

            public SubqueryColumnExpander(Func<PropertyRef, ColumnExpression> columnByPropertyRef)
            {
                this.columnByPropertyRef = columnByPropertyRef;
            }
            internal override SwqlExpression Visit(EntityExpression entityExpression)
            {
                var columnExprAlias = columnByPropertyRef(entityExpression.PropertyRef);
                var columnExpr = columnExprAlias.Expression;

                // Records whether any substituted column already contains aggregates;
                // CreateAggregate uses this to decide whether to wrap the result.
                AggregateFunctionsInjected = AggregateFunctionsInjected || AggregateExpressionFinder.ContainsAggregates(columnExpr, false);

                return columnExpr;
            }
        }

        /// <summary>
        /// Every expression is first looked up in subExpressionReplacements. A hit returns the
        /// shared column reference, and a miss hands the expression back to the owning
        /// AggregatePushdown for normal visiting.
        /// </summary>
        private class SubExpressionReplacer : ControlFlowAggregatingSwqlExpressionVisitorOfT<SwqlExpression>
        {
            public AggregatePushdown ParentAggregatePushdown { get; set; }

            internal override SwqlExpression VisitDefault(SwqlExpression expression)
            {
                if (!ParentAggregatePushdown.TryReplaceSubExpression(expression, out var replacement))
                {
                    return expression.Accept(ParentAggregatePushdown);
                }

                return replacement;
            }
        }

        /// <summary>
        /// Compares property references by Identity, ignoring case, for the sets in AggregateData.
        /// </summary>
        private class PropertyRefIdentityComparer : IEqualityComparer<IPropertyReference>
        {
            public static readonly PropertyRefIdentityComparer Instance = new PropertyRefIdentityComparer();

            public bool Equals(IPropertyReference x, IPropertyReference y)
            {
                return StringComparer.OrdinalIgnoreCase.Equals(x.Identity, y.Identity);
            }

            public int GetHashCode(IPropertyReference obj)
            {
                return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Identity);
            }
        }
    }
}
