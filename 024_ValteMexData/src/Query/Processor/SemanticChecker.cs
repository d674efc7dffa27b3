/*
 * Walks a parsed query tree as a duplicating visitor and returns a rebuilt SelectStatement. Along
 * the way it binds each FROM source to a schema entity or to a nested subquery, and resolves each
 * property, navigation-property and column reference against those sources. Visit(SelectStatement)
 * fixes the order: FROM first, so the shared PreProcessorState holds the sources, then the select
 * list, WHERE, GROUP BY and ORDER BY. After those come the deferred alias-remapping closures, then
 * RETURN, unions and WITH clauses, and last the pruning of joins nothing references. Nested
 * selects go to fresh checker instances with a child state made from this one, so the instance
 * fields describe one statement level only. Separate visitors check the tree before and after the
 * rewrite.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query.Processor.PrePostConditions;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using ValteMex.Logging;
using QualifiedName = ValteMex.Data.SWQL.AST.QualifiedName;

namespace ValteMex.Data.Query.Processor
{
    internal class SemanticChecker : ParseTreeDuplicator, IPreProcessorStep
    {
        /// <summary>
        /// Shared logger; in this class it only reports GROUP BY columns that are neither grouped
        /// nor aggregated.
        /// </summary>
        private static readonly Log log = new Log();
        /// <summary>
        /// Output aliases already taken in this statement's select list. The comparer is
        /// case-insensitive, so "Name" and "name" collide: a duplicate explicit alias is rejected
        /// and a duplicate inferred alias is replaced by a generated one.
        /// </summary>
        private readonly HashSet<string> columnAliases = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Used to resolve FROM entity names and WITH FILTER entities, and handed on to the
        /// checkers created for subqueries.
        /// </summary>
        private readonly ISchema schema;
        /// <summary>
        /// Set on every Process call; holds the sources, root entity, selected properties and
        /// subquery states that all resolution steps read and extend.
        /// </summary>
        private PreProcessorState state;
        /// <summary>
        /// True only while a SourceExpression is being visited, so Visit(EntityExpression) returns
        /// FROM entity names untouched instead of resolving them as properties.
        /// </summary>
        private bool processingSource;
        /// <summary>
        /// Explicit alias of the select column being visited, set only when that column is a plain
        /// entity reference; empty otherwise. The property-resolving methods use it as the key
        /// under which they register or look up references.
        /// </summary>
        private string currentAlias = string.Empty;

        /// <summary>
        /// Marks that this instance's own statement is under way; any further SelectStatement
        /// reached while it is set is a subquery and goes to a new checker.
        /// </summary>
        private bool processingSelect;
        /// <summary>
        /// Tag that replaces the statement's own tag in the result; null keeps the original.
        /// Subqueries pass their generated alias here.
        /// </summary>
        private string newStatementTag;
        /// <summary>
        /// The unprocessed statement, kept so ORDER BY checks can compare sort items with the
        /// select list as written.
        /// </summary>
        private SelectStatement currentSelect;
        /// <summary>
        /// The rewritten select clause, read by ORDER BY under a UNION to copy the bound property
        /// reference of the matching output column.
        /// </summary>
        private SelectClause processedSelectClause;

        //bool for flagging whether we're going to add the 'derived' column to XmlPathProperties within a select statement
        private bool addPropertyMetadata;

        /// <summary>
        /// Raised while ORDER BY is visited, so unqualified names are first matched against the
        /// statement's selected output columns.
        /// </summary>
        private bool insideOrderByClause;

        /// <summary>
        /// Closures that rekey property and navigation references under their final column aliases.
        /// They are collected while the select list is processed and run once, after ORDER BY and
        /// before RETURN.
        /// </summary>
        private readonly List<Action> propertyAliasRemapActions = new List<Action>();
        private enum ColumnAliasType
        { Inferred, AliasDefined }

        /// <summary>
        /// Only the schema is fixed per instance; the state arrives with each Process call.
        /// </summary>
        public SemanticChecker(ISchema schema)
        {
            if (schema == null)
            {
                throw new ArgumentNullException("schema");
            }

            this.schema = schema;
        }

        /// <summary>
        /// Before processing, no entity expression may already carry a property reference. The
        /// suppression means a null statement is not checked here and fails on the Accept call.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "False Positive")]
        public void CheckPreConditions(SelectStatement processedStatement)
        {
            processedStatement.Accept(new NoEntityExpressionsHavePropertyRefs());
        }

        /// <summary>
        /// Entry point for a top-level statement: keeps the statement's own tag, then checks that
        /// XML AUTO output selects unique columns.
        /// </summary>
        public SelectStatement Process(SelectStatement statement, PreProcessorState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            // A null tag means Visit(SelectStatement) falls back to statement.Tag.
            SelectStatement result = Process(statement, state, null);
            result.Accept(new UniqueColumnsSelectedWhenReturnedAsXmlAuto());
            return result;
        }

        /// <summary>
        /// Also used for nested statements, which pass a replacement tag. Each call overwrites this
        /// instance's state and tag fields.
        /// </summary>
        public SelectStatement Process(SelectStatement statement, PreProcessorState state, string replaceStatementTagWith)
        {
            if (statement == null)
            {
                throw new ArgumentNullException("statement");
            }

            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            this.state = state;
            newStatementTag = replaceStatementTagWith;

            //check if the withs contain the metadata one
            addPropertyMetadata = statement.Withs.Any(with => with.ExpressionKind == ExpressionKind.WithPragma && ((WithPragmaClause)with).Type.Equals("METADATA"));

            // The cast picks the SwqlExpression-returning Accept, so the duplicated tree comes
            // back through Visit(SelectStatement) below.
            return (SelectStatement)statement.Accept((ISwqlExpressionVisitorOfT<SwqlExpression>)this);
        }

        /// <summary>
        /// After processing, every entity expression must be bound to a property or
        /// navigation-property reference, and every source to an entity reference.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "False Positive")]
        public void CheckPostConditions(SelectStatement processedStatement)
        {
            processedStatement.Accept(new AllEntityExpressionsHavePropertyRefsOrNavPropRefs());
            processedStatement.Accept(new AllSourceExpressionsHaveEntityRefs());
        }

        /// <summary>
        /// The first call on an instance processes that instance's statement. Later calls come from
        /// inside its clauses, such as a subselect column or a WHERE subquery, and are treated as
        /// subqueries.
        /// </summary>
        internal override SwqlExpression Visit(SelectStatement statement)
        {
            if (processingSelect)
            {
                return HandleSubQuery(statement, false);
            }

            // Reset in the finally block, so the flag is cleared even when a ParserException
            // escapes.
            processingSelect = true;
            try
            {
                // Kept for the ORDER BY checks, which need the columns as written rather than as
                // rewritten.
                currentSelect = statement;

                // FROM must run first: it fills the state with sources and sets the root entity
                // that column, WHERE and ORDER BY resolution all look up.
                FromClause processedFrom = statement.FromClause.Accept<SwqlExpression>(this) as FromClause;

                // The select list runs before WHERE and ORDER BY, so SelectedProperties is already
                // filled when ORDER BY resolves names against output columns.
                SelectClause processedColumns = statement.SelectClause.Accept<SwqlExpression>(this) as SelectClause;
                this.processedSelectClause = processedColumns;

                WhereClause processedWhere = null;
                if (statement.WhereClause != null)
                {
                    processedWhere = statement.WhereClause.Accept<SwqlExpression>(this) as WhereClause;
                }

                GroupByClause processedGroupBy = null;
                if (statement.GroupBy != null)
                {
                    processedGroupBy = statement.GroupBy.Accept<SwqlExpression>(this) as GroupByClause;

                    // Grouping is only checked when the select list contains an aggregate.
                    if (processedColumns.AggregateDefined)
                    {
                        // Check grouping constraints
                        // 1. All columns addressed by GROUP BY expressions must be grouped.
                        // example: "select asn from ipam.prefix group by cidr" is invalid because asn is not in the group by list
                        var columnsToVerify = statement.SelectClause.Columns
                                                                    .Where(c => c.Expression.ExpressionKind == ExpressionKind.Entity);
                        // Only entity references in the grouping sets count; computed grouping
                        // expressions take no part in the name match.
                        var groupByColumnReferences = statement.GroupBy.GroupingSets
                                                                    .SelectMany(groupingSet => groupingSet.Expressions)
                                                                    .Where(e => e.ExpressionKind == ExpressionKind.Entity)
                                                                    .Cast<EntityExpression>()
                                                                    .ToList();
                        // The match is by name, not by resolved reference: a column passes if a
                        // grouping item names either its alias or its member. For example, "select
                        // asn as a ... group by a" passes through the alias.
                        foreach (var column in columnsToVerify)
                        {
                            var columnEntityExpression = (EntityExpression)column.Expression;
                            // Check if this is an alias or if it was selected in group columns
                            var isInGroupByClause = groupByColumnReferences.Any(e => e.Member.Equals(column.Alias, StringComparison.OrdinalIgnoreCase) ||
                                                                                     e.Member.Equals(columnEntityExpression.Member, StringComparison.OrdinalIgnoreCase));
                            // A violation is only logged as a warning; the query is still
                            // processed.
                            if (!isInGroupByClause)
                            {
                                log.WarnFormat("Column {0} is invalid in the select list because it is not contained in either an aggregate function or the GROUP BY clause. Query: {1}", columnEntityExpression.FullName, statement);
                            }
                        }
                    }
                }

                OrderByClause processedOrderBy = null;
                if (statement.OrderBy != null)
                {
                    // Visited after the select list, so sort names can be bound to selected
                    // outputs and checked for ambiguous aliases.
                    processedOrderBy = statement.OrderBy.Accept<SwqlExpression>(this) as OrderByClause;
                }

                // Remap property aliases inside referenced entities
                foreach (Action action in propertyAliasRemapActions)
                {
                    // Runs only after WHERE, GROUP BY and ORDER BY, so all lookups during those
                    // clauses still saw the original reference keys.
                    action();
                }

                ReturnClause processedReturn = null;
                if (statement.Return != null)
                {
                    // RETURN is processed after the remapping, so it sees the final aliases.
                    processedReturn = statement.Return.Accept<SwqlExpression>(this) as ReturnClause;
                }

                List<UnionClause> processedUnions = null;
                if (statement.Unions != null)
                {
                    processedUnions = new List<UnionClause>();
                    foreach (UnionClause unionClause in statement.Unions)
                    {
                        // Each union branch is processed by Visit(UnionClause) through a separate
                        // checker. Its column count must equal this statement's processed select
                        // list; for example, 3 columns against 2 throws.
                        var processedUnionClause = unionClause.Accept<SwqlExpression>(this) as UnionClause;
                        if (processedUnionClause.Select.SelectClause.Columns.Count != processedColumns.Columns.Count)
                        {
                            throw new ParserException("All queries combined using a UNION operator must have an equal number of expressions in their target lists.");
                        }
                        processedUnions.Add(processedUnionClause);
                    }
                }

                List<WithClause> processedWiths = null;
                if (statement.Withs != null)
                {
                    processedWiths = new List<WithClause>();
                    foreach (var with in statement.Withs)
                    {
                        // WITH clauses are visited for their side effects on QueryExecutionContext
                        // and the state; the rebuilt clauses are kept as well.
                        processedWiths.Add(with.Accept<SwqlExpression>(this) as WithClause);
                    }
                }

                // Pruning waits until every clause has been processed, because references
                // accumulate from all of them; only joins can be dropped.
                processedFrom = RemoveUnreferencedEntities(processedFrom);

                // Each clause that was absent stays null in the rebuilt statement; the tag is the
                // replacement when one was given.
                SelectStatement processedSelect = new SelectStatement(processedColumns, processedFrom,
                                                                      processedWhere, processedGroupBy,
                                                                      processedOrderBy, processedUnions,
                                                                      processedWiths, processedReturn,
                                                                      newStatementTag ?? statement.Tag);
                return processedSelect;
            }
            finally
            {
                processingSelect = false;
            }
        }
        /// <summary>
        /// Gives the nested statement an internal alias generated with the "SUB" prefix and a child
        /// state. The second argument is true for every subquery except a union branch. A fresh
        /// checker keeps the nested statement's column aliases and remap closures apart from this
        /// level's.
        /// </summary>
        private SelectStatement HandleSubQuery(SelectStatement statement, bool isUnion)
        {
            string subQueryAlias = state.GenerateInternalAlias("SUB");
            PreProcessorState subQueryState = state.MakeSubQueryState(subQueryAlias, !isUnion);
            var subQueryChecker = new SemanticChecker(schema);
            SelectStatement processedStatement = subQueryChecker.Process(statement, subQueryState, subQueryAlias);
            return processedStatement;
        }

        /// <summary>
        /// Copies every FROM source unchanged and keeps a join only when its entity reference is
        /// used somewhere. Each dropped join is also removed from the state, keyed by the entity's
        /// Name.
        /// </summary>
        private FromClause RemoveUnreferencedEntities(FromClause fromClause)
        {
            var newSources = new List<SourceExpression>();
            var newJoins = new List<JoinClause>();

            foreach (var source in fromClause.Sources)
            {
                newSources.Add(source);
            }

            foreach (var join in fromClause.Joins)
            {
                if (HasReferences(join.Source.EntityRef))
                {
                    newJoins.Add(join);
                }
                else
                {
                    state.RemoveSource(join.Source.EntityRef.Entity.Name);
                }
            }

            return new FromClause(newSources, newJoins);
        }

        /// <summary>
        /// A reference counts as used if it holds property, navigation-property or
        /// computed-property references. A subquery reference also counts when any source inside
        /// the subquery holds navigation-property references.
        /// </summary>
        private bool HasReferences(EntityRef entityRef)
        {
            return entityRef.PropertyRefs.Count > 0 || entityRef.NavigationPropertyRefs.Count > 0 || entityRef.ComputedPropertyRefs.Count > 0 || (entityRef is SubqueryEntityRef && SubQueryEntityRefHasNavProperties(entityRef));
        }

        /// <summary>
        /// This function returns true if subentityRef has navigation properties referenced in the query and used in select or where or join clause
        /// </summary>
        private bool SubQueryEntityRefHasNavProperties(EntityRef entityRef)
        {
            // The subquery's state is looked up by the reference's alias, as registered when the
            // subquery source was bound.
            return state.SubQueries[entityRef.Alias].Sources.Any(source => source.NavigationPropertyRefs.Any());
        }

        /// <summary>
        /// A FROM item is either a nested select or a schema entity; any other expression kind
        /// throws.
        /// </summary>
        internal override SwqlExpression Visit(SourceExpression sourceExpression)
        {
            try
            {
                processingSource = true;

                if (sourceExpression.Expression.ExpressionKind == ExpressionKind.Select)
                {
                    // Nested select in FROM: the inferred alias names the child state and becomes
                    // the nested statement's tag. A user-defined alias is still kept on the
                    // rebuilt source.
                    string autoAlias = state.InferAlias(sourceExpression);
                    PreProcessorState subQueryState = state.MakeSubQueryState(autoAlias, true);
                    var subQueryChecker = new SemanticChecker(schema);

                    SourceExpression processedSourceExpression = new SourceExpression(subQueryChecker.Process(sourceExpression.Expression as SelectStatement, subQueryState, autoAlias),
                                                                                      sourceExpression.AliasDefined ? sourceExpression.Alias : autoAlias,
                                                                                      sourceExpression.Arguments, true);

                    // Binding into this level's state happens after the nested statement is fully
                    // processed, because the SubqueryEntityRef takes its exposed columns from the
                    // child state.
                    return HandleSourceSubQueryExpression(processedSourceExpression, subQueryState);
                }
                if (sourceExpression.Expression.ExpressionKind == ExpressionKind.Entity)
                {
                    // base.Visit duplicates the source; while processingSource is set,
                    // Visit(EntityExpression) returns the entity name unresolved.
                    return HandleSourceEntityExpression(base.Visit(sourceExpression) as SourceExpression);
                }

                throw new ParserException(string.Format("Unsupported expression type [{0}] as a source expression", sourceExpression.Expression.ExpressionKind));
            }
            finally
            {
                processingSource = false;
            }
        }

        /// <summary>
        /// Binds a processed subquery source. An alias clash throws when the alias was written by
        /// the user; an inferred alias is replaced with a generated "Src" alias instead.
        /// </summary>
        private SourceExpression HandleSourceSubQueryExpression(SourceExpression sourceExpression, PreProcessorState subQueryState)
        {
            string alias = state.InferAlias(sourceExpression);
            if (state.ContainsSource(alias))
            {
                if (sourceExpression.AliasDefined)
                {
                    throw new ParserException(string.Format("Alias [{0}] already used", sourceExpression.Alias));
                }

                alias = state.GenerateInternalAlias("Src");
            }

            // The reference exposes the child state's root entity, selected properties and
            // selected navigation properties, so outer references resolve against the subquery's
            // output columns.
            EntityRef entityRef = new SubqueryEntityRef(alias, subQueryState.RootEntity, subQueryState.SelectedProperties, subQueryState.SelectedNavigationProperties);
            SourceExpression processedSourceExpression = new SourceExpression(sourceExpression.Expression, alias, sourceExpression.Arguments, sourceExpression.BaseEntityExpansionRequired, entityRef);

            state.AddSource(entityRef.Alias, entityRef);
            // The first bound source becomes the root entity, to which computed columns are
            // attached.
            if (state.RootEntity == null)
            {
                state.RootEntity = entityRef;
            }

            return processedSourceExpression;
        }

        /// <summary>
        /// Binds a schema entity source: it must not be bound yet and must exist in the schema.
        /// Declared arguments are checked, and the source gets its own EntityRef under a unique
        /// alias.
        /// </summary>
        private SourceExpression HandleSourceEntityExpression(SourceExpression sourceExpression)
        {
            var entity = (EntityExpression)sourceExpression.Expression;
            if (sourceExpression.EntityRef != null)
            {
                throw new ParserException(string.Format("Source entity [{0}] already bound.", entity.FullName));
            }

            IEntityType entityType;
            // The schema lookup accepts shorthand names, as the comment below shows, and returns
            // the entity type with its canonical full name.
            if (!schema.GetEntity(entity.FullName, out entityType))
            {
                throw new EntityNotFoundException(entity.FullName, string.Format("Source entity [{0}] not found in catalog", entity.FullName));
            }
            // The rebuilt expression carries only the canonical name; member, type and reference
            // parts are passed as null or default.
            if (entity.FullName != entityType.FullName)
            {
                // replace shorthand entities with full names entity so from jobs q -> from Orion.Jobs q
                entity = new EntityExpression(QualifiedName.ParseName(entityType.FullName), null, default(TypeInformation), null, null, null);
            }

            // Determine the alias
            string alias = state.InferAlias(sourceExpression);
            // Same clash rule as for subquery sources: an explicit duplicate alias throws, an
            // inferred one is replaced.
            if (state.ContainsSource(alias))
            {
                if (sourceExpression.AliasDefined)
                {
                    throw new ParserException(string.Format("Alias [{0}] already used", sourceExpression.Alias));
                }

                alias = state.GenerateInternalAlias("Src");
            }

            // Skipped only when no arguments are passed and the entity declares none.
            if (sourceExpression.Arguments != null || entityType.Arguments.Count > 0)
            {
                ValidateArguments(entityType, sourceExpression.Arguments);
            }

            // A new EntityRef per source means the same entity listed twice under two aliases gets
            // two independent reference sets.
            SourceExpression processedSourceExpression = new SourceExpression(entity, alias, sourceExpression.Arguments, sourceExpression.BaseEntityExpansionRequired, new EntityRef(entityType) { Alias = alias });

            // Registered under the final alias, which qualified property names and navigation
            // chains look up.
            state.AddSource(alias, processedSourceExpression.EntityRef);
            if (state.RootEntity == null)
            {
                state.RootEntity = processedSourceExpression.EntityRef;
            }

            return processedSourceExpression;
        }

        /// <summary>
        /// Runs two set differences. Passed names minus the system argument names
        /// (case-insensitive) minus the declared names (case-sensitive default comparer) are
        /// unknown. Declared names minus passed names are missing. For example, if A and B are
        /// declared and only A is passed, "The parameter(s) 'B' are missing" is thrown. Except also
        /// collapses repeated names.
        /// </summary>
        private static void ValidateArguments(IEntityType entityType, IEnumerable<ParameterValueExpression> arguments)
        {
            if (arguments == null)
            {
                // Null counts as no arguments, so an entity with declared arguments then reports
                // all of them missing.
                arguments = Enumerable.Empty<ParameterValueExpression>();
            }

            IEnumerable<string> unknownArgs = arguments.Select(a => a.Name).Except(SystemEntityArguments.Arguments, StringComparer.OrdinalIgnoreCase).Except(entityType.Arguments.Select(a => a.Name));
            if (unknownArgs.Any())
            {
                throw new ParserException(string.Format("Unknown parameter(s) '{0}' passed to {1}", unknownArgs.Aggregate((f, s) => f + ", " + s), entityType.Identity));
            }

            IEnumerable<string> missingArgs = entityType.Arguments.Select(a => a.Name).Except(arguments.Select(a => a.Name));
            if (missingArgs.Any())
            {
                throw new ParserException(string.Format("The parameter(s) '{0}' are missing for entity {1}", missingArgs.Aggregate((f, s) => f + ", " + s), entityType.Identity));
            }
        }

        /// <summary>
        /// Binds one select column. Plain entity columns are passed to HandleColumnEntity.
        /// Expression columns become computed properties on the root entity and need an explicit,
        /// unique alias.
        /// </summary>
        internal override SwqlExpression Visit(ColumnExpression column)
        {
            // Set before base.Visit, so the inner property resolution registers the reference
            // under the user's alias.
            if (column.Expression.ExpressionKind == ExpressionKind.Entity && column.AliasDefined)
            {
                currentAlias = column.Alias;
            }
            SwqlExpression result;
            try
            {
                // base.Visit resolves the inner expression through the Visit overrides while
                // currentAlias is set.
                ColumnExpression processedColumn = base.Visit(column) as ColumnExpression;

                if (processedColumn.Expression.ExpressionKind == ExpressionKind.Entity)
                {
                    result = HandleColumnEntity(processedColumn);
                }
                else
                {
                    // For example, "select a + b from X" is rejected, while "select a + b as Total
                    // from X" is accepted.
                    if (!processedColumn.AliasDefined)
                    {
                        throw new ParserException("Unnamed columns cannot be used when the column is an expression. Name the unnamed column using AS in the select statement");
                    }

                    // Expression columns never get a generated alias; a repeated alias always
                    // throws here.
                    if (columnAliases.Contains(processedColumn.Alias))
                    {
                        throw CreateAliasAlreadyDefinedException(processedColumn.Alias);
                    }

                    columnAliases.Add(processedColumn.Alias);

                    // if this is a computed column that is a sub-select from another entity
                    // pass on the property metadata of that entity property to this computed column
                    IProperty columnProperty = null;

                    //WE DO ONLY CREATE XMLPATHPROPERTY when THIS IS SELECT as computed column, this will help to do the SWQL switch from SELECT to PATH
                    if (processedColumn.Expression.ExpressionKind == ExpressionKind.Select)
                    {
                        // For a scalar subselect column, the computed property takes the schema
                        // property of the subquery's first selected column.
                        columnProperty = ((SelectStatement)processedColumn.Expression).SelectClause.Columns[0].PropertyRef.Property;
                    }

                    // Create the placeholder for the computed column
                    var computedProperty = new ComputedPropertyRef(column.Alias, columnProperty)
                    {
                        OutputName = column.Alias
                    };

                    // Remap the property reference to the root entity
                    // Remapping must be done outside of the visitor pattern
                    // because we don't want to pick up entities in sort columns and the group by clause
                    EntityRef propertyRefParent = state.RootEntity;
                    // Computed columns are attached to the root entity, which is the first bound
                    // FROM source.
                    computedProperty.Parent = propertyRefParent;

                    // An XML path is built only when RestartCount is zero and the column has none;
                    // otherwise the existing path is kept. For "select a + b as Total from X t",
                    // the path is entity t followed by property Total.
                    if (state.RestartCount == 0 && processedColumn.XmlPath == null)
                    {
                        var xmlPath = new XmlPath(new XmlPathSegment[]
                        {
                                new XmlPathEntity(computedProperty.Parent.Alias, computedProperty.Parent.Entity.Identity) { IsDynamic = computedProperty.Parent.Entity.IsDynamic },
                                new XmlPathProperty(computedProperty.OutputName)
                            });

                        processedColumn = new ColumnExpression(processedColumn.Expression, processedColumn.Alias, computedProperty, xmlPath);
                    }
                    else
                    {
                        processedColumn = new ColumnExpression(processedColumn.Expression, processedColumn.Alias, computedProperty, processedColumn.XmlPath);
                    }
                    // The closure adds the computed property to the root entity's
                    // ComputedPropertyRefs under the column alias, after the other clauses of the
                    // statement are processed.
                    propertyAliasRemapActions.Add(
                        () =>
                        {
                            // Defer alias remapping until we've processed the rest of the statement
                            // Otherwise remapping will interfere with alias generation in HandleColumnEntity
                            propertyRefParent.ComputedPropertyRefs.Add(processedColumn.Alias, computedProperty);
                        }
                    );
                    // Registered as a selected output under its alias; ORDER BY lookups and any
                    // enclosing query's SubqueryEntityRef read it from there.
                    state.AddSelectedProperty(processedColumn.Alias, computedProperty);

                    result = processedColumn;
                }
            }
            finally
            {
                // Cleared in the finally block, so a failing column does not leave its alias
                // behind for the next one.
                currentAlias = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Finishes a plain entity column. It picks a unique output alias and queues a closure that
        /// moves the bound reference under that alias, then registers the reference as a selected
        /// output. On the first pass with no existing path, it also builds an XML path.
        /// </summary>
        private ColumnExpression HandleColumnEntity(ColumnExpression column)
        {
            var entityExpression = column.Expression as EntityExpression;

            // Auto generate the alias
            var inferredAlias = state.InferAlias(column);

            // For "select t.Name, u.Name ...", the second column's inferred "Name" is taken, so it
            // gets a generated "Col" alias. Its inferredAlias stays "Name" and is later used as
            // the output name.
            string alias = inferredAlias;
            if (columnAliases.Contains(alias))
            {
                if (column.AliasDefined)
                {
                    throw CreateAliasAlreadyDefinedException(alias);
                }

                alias = state.GenerateInternalAlias("Col");
            }

            columnAliases.Add(alias);

            // The rebuilt column carries the final alias but no PropertyRef of its own; the
            // binding stays on the entity expression.
            ColumnExpression processedColumn = new ColumnExpression(column.Expression, alias, null, column.XmlPath, default(TypeInformation), column.ProcessingState);

            // remap property alias to specific property alias inside entity
            if (entityExpression.PropertyRef != null)
            {
                // The branch depends on where the resolved reference is stored in its parent.
                // Plain and computed references are remapped; any other case throws.
                if (entityExpression.PropertyRef.Parent.PropertyRefs.ContainsKey(entityExpression.PropertyRef.Alias))
                {
                    // The closure swaps keys within the parent's PropertyRefs. Say the reference
                    // is keyed "Name1" and the column alias is "Name": the reference currently
                    // under "Name" takes over Alias "Name1" and that key. This reference then
                    // takes Alias "Name", the inferred output name, and key "Name".
                    propertyAliasRemapActions.Add(
                        () =>
                        {
                            // Defer alias remapping until we've processed the rest of the statement
                            // Otherwise remapping will interfere with alias generation in HandleColumnEntity
                            EntityRef propertyRefParent = entityExpression.PropertyRef.Parent;
                            PropertyRef propertyRef;
                            if (propertyRefParent.PropertyRefs.TryGetValue(alias, out propertyRef))
                            {
                                // The displaced entry is moved only when it belongs to the same
                                // parent.
                                if (propertyRef.Parent == propertyRefParent)
                                {
                                    propertyRef.Alias = entityExpression.PropertyRef.Alias;
                                    propertyRef.OutputName = entityExpression.PropertyRef.OutputName;
                                    propertyRefParent.PropertyRefs[entityExpression.PropertyRef.Alias] = propertyRef;
                                }
                            }
                            entityExpression.PropertyRef.Alias = alias;
                            entityExpression.PropertyRef.OutputName = inferredAlias;
                            propertyRefParent.PropertyRefs[alias] = entityExpression.PropertyRef;
                        }
                    );
                }
                else if (entityExpression.PropertyRef.Parent.ComputedPropertyRefs.ContainsKey(entityExpression.PropertyRef.Alias))
                {
                    // Same key swap within ComputedPropertyRefs, without the parent-identity
                    // check.
                    propertyAliasRemapActions.Add(
                        () =>
                        {
                            // Defer alias remapping until we've processed the rest of the statement
                            // Otherwise remapping will interfere with alias generation in HandleColumnEntity
                            PropertyRef propertyRef;
                            if (entityExpression.PropertyRef.Parent.ComputedPropertyRefs.TryGetValue(alias, out propertyRef))
                            {
                                propertyRef.Alias = entityExpression.PropertyRef.Alias;
                                propertyRef.OutputName = entityExpression.PropertyRef.OutputName;
                                entityExpression.PropertyRef.Parent.ComputedPropertyRefs[entityExpression.PropertyRef.Alias] = propertyRef;
                            }

                            entityExpression.PropertyRef.Alias = alias;
                            entityExpression.PropertyRef.OutputName = inferredAlias;
                            // The indexer assignment replaces any entry under the alias, as in the
                            // plain property branch above.
                            entityExpression.PropertyRef.Parent.ComputedPropertyRefs[alias] = entityExpression.PropertyRef;
                        }
                     );
                }
                else
                {
                    // A property reference held in neither collection of its parent cannot be
                    // remapped.
                    throw new ParserException(string.Format("entity {0} not found in either PropertyRefs or ComputedPropertyRefs", entityExpression.PropertyRef.Alias));
                }

                if (state.RestartCount == 0 && processedColumn.XmlPath == null)
                {
                    var xmlPath = new XmlPath(new XmlPathSegment[]
                    {
                            new XmlPathEntity(entityExpression.PropertyRef.Parent.Alias, entityExpression.PropertyRef.Parent.Entity.Identity) { IsDynamic = entityExpression.PropertyRef.Parent.Entity.IsDynamic },
                            new XmlPathProperty(inferredAlias) { DefaultValue = entityExpression.PropertyRef.Property?.DefaultValue, Property = addPropertyMetadata ? entityExpression.PropertyRef.Property : null }
                    });

                    // The column keeps a null PropertyRef, as in the rebuild above, and now
                    // carries the new XML path.
                    processedColumn = new ColumnExpression(processedColumn.Expression, processedColumn.Alias, processedColumn.Expression.ExpressionKind == ExpressionKind.Entity ? null : processedColumn.PropertyRef, xmlPath, default(TypeInformation));
                }

                // Registered under the final alias, so ORDER BY and enclosing queries see the
                // generated name when one was needed.
                state.AddSelectedProperty(alias, entityExpression.PropertyRef);
            }
            else if (entityExpression.NavigationPropertyRef != null)
            {
                // remap navigation property alias to specific property alias on entity end
                if (!(entityExpression.NavigationPropertyRef is SubqueryNavigationPropertyRef))
                {
                    // Same key swap for navigation references within the navigated entity's
                    // NavigationPropertyRefs. A SubqueryNavigationPropertyRef is left alone
                    // because its reference belongs to the subquery.
                    propertyAliasRemapActions.Add(
                        () =>
                        {
                            // Defer alias remapping until we've processed the rest of the statement
                            // Otherwise remapping will interfere with alias generation in HandleColumnEntity
                            EntityRef navigatedEntity = entityExpression.NavigationPropertyRef.Parent;
                            NavigationPropertyRef navigationPropertyRef;
                            if (navigatedEntity.NavigationPropertyRefs.TryGetValue(alias, out navigationPropertyRef))
                            {
                                navigationPropertyRef.Alias = entityExpression.NavigationPropertyRef.Alias;
                                navigationPropertyRef.OutputName = entityExpression.NavigationPropertyRef.OutputName;
                                navigatedEntity.NavigationPropertyRefs[entityExpression.NavigationPropertyRef.Alias] = navigationPropertyRef;
                            }
                            entityExpression.NavigationPropertyRef.Alias = alias;
                            entityExpression.NavigationPropertyRef.OutputName = inferredAlias;
                            navigatedEntity.NavigationPropertyRefs[alias] = entityExpression.NavigationPropertyRef;
                        }
                    );
                }
                // Registered whether or not a remap closure was queued. A column with neither a
                // property nor a navigation reference is returned with only its alias.
                state.AddSelectedNavigationProperty(alias, entityExpression.NavigationPropertyRef);
            }
            return processedColumn;
        }

        /// <summary>
        /// Resolves a name outside FROM. An unqualified name searches all sources, a one-part
        /// qualifier names a source, and a longer qualifier is a source followed by navigation
        /// properties.
        /// </summary>
        internal override SwqlExpression Visit(EntityExpression entityExpression)
        {
            EntityExpression processedExpression = base.Visit(entityExpression) as EntityExpression;

            // Inside FROM the expression names the entity itself and needs no binding.
            if (processingSource)
            {
                // this entity expression refers to the source entity in the from clause
                return processedExpression;
            }

            // An expression that already carries a property reference would be bound twice.
            if (processedExpression.PropertyRef != null)
            {
                throw new ParserException("entity expression already has a property reference");
            }

            // Have to check this because we allow members of an expression list
            // to resolve into multiple entities and it takes nothing more than just
            // referencing the entity alias to generate the expression error.
            if (!entityExpression.EntityDefined)
            {
                return HandleNonQualifiedPropertyName(processedExpression);
            }
            else
            {
                // For example, "t.Name" has the single qualifier component "t", while
                // "t.Node.Name" starts at source "t" and navigates through "Node".
                var entityComponents = entityExpression.QualifiedEntity.Components.ToArray();
                if (entityComponents.Length == 1)
                {
                    return HandleQualifiedPropertyName(processedExpression);
                }
                return HandleNavigationProperty(processedExpression, entityComponents[0], entityComponents.Skip(1).ToArray());
            }
        }

        /// <summary>
        /// Each union branch goes through HandleSubQuery with isUnion true, so it gets its own
        /// checker and child state.
        /// </summary>
        internal override SwqlExpression Visit(UnionClause unionClause)
        {
            var subQuery = HandleSubQuery(unionClause.Select, true);
            return new UnionClause(subQuery, unionClause.IsDistinct);
        }

        /// <summary>
        /// Under a UNION, each sort item must match a column of the select list as written, and is
        /// rebound to the processed column's alias, type and PropertyRef. Without a union, only
        /// unqualified names are checked for ambiguous aliases. Either way, base.Visit then
        /// resolves the expression.
        /// </summary>
        internal override SwqlExpression Visit(OrderByColumn sortColumn)
        {
            // For example, "select Name as N ... union ... order by N" becomes an entity
            // expression "N" carrying the bound reference of the processed column N.
            if (currentSelect.Unions.Count > 0)
            {
                IEnumerable<ColumnExpression> matchingColumns = currentSelect.SelectClause.Columns.Where(c => ColumnMatch(c, sortColumn.Expression));
                if (!matchingColumns.Any())
                {
                    // No matching column means the sort item cannot be mapped onto the combined
                    // result.
                    throw new ParserException("ORDER BY items must appear in the select list if the statement contains a UNION");
                }
                string colAlias = matchingColumns.First().Alias;
                IEnumerable<ColumnExpression> processedMatchingColumns = processedSelectClause.Columns.Where(c => string.Equals(c.Alias, colAlias, StringComparison.OrdinalIgnoreCase));
                // When no processed column has the alias, the item falls through to normal
                // resolution by base.Visit.
                if (processedMatchingColumns.Any())
                {
                    ColumnExpression processedColumn = processedMatchingColumns.First();
                    var qname = new QualifiedName(processedColumn.Alias);
                    PropertyRef propertyRef = processedColumn.PropertyRef;
                    var entityExpression = new EntityExpression(qname, null, processedColumn.ResultType, null, propertyRef);
                    return new OrderByColumn(entityExpression, sortColumn.SortDirection);
                }
            }
            else
            {
                // An unqualified sort name matching two select aliases is ambiguous.
                if (sortColumn.Expression.ExpressionKind == ExpressionKind.Entity)
                {
                    var entityExpression = (EntityExpression)sortColumn.Expression;
                    if (!entityExpression.EntityDefined)
                    {
                        this.CheckIfAmbiguousColumnReference(entityExpression.Member);
                    }
                }
            }
            return base.Visit(sortColumn);
        }

        /// <summary>
        /// An unqualified name matches when it equals, case-insensitively, the column's defined
        /// alias or the member of an entity column. So "order by Name" matches column "t.Name"
        /// whatever its qualifier. Any other sort expression must be Equals to the column
        /// expression.
        /// </summary>
        private bool ColumnMatch(ColumnExpression column, SwqlExpression sourceExpr)
        {
            var result = false;
            var entityExpr = sourceExpr as EntityExpression;
            if (entityExpr != null && !entityExpr.EntityDefined)
            {
                var colEntityExpr = column.Expression as EntityExpression;
                if ((column.AliasDefined && column.Alias.Equals(entityExpr.Member, StringComparison.OrdinalIgnoreCase)) ||
                    (colEntityExpr != null && colEntityExpr.Member.Equals(entityExpr.Member, StringComparison.OrdinalIgnoreCase)))
                {
                    result = true;
                }
            }
            else
            {
                result = column.Expression.Equals(sourceExpr);
            }
            return result;
        }

        /// <summary>
        /// Sets a flag on the ambient execution context, so it applies to the whole query, not only
        /// to this statement level.
        /// </summary>
        internal override SwqlExpression Visit(WithNoLockClause withNoLockClause)
        {
            QueryExecutionContext.Current.NoLock = true;
            return base.Visit(withNoLockClause);
        }

        /// <summary>
        /// Like NOLOCK, this sets a flag on the ambient execution context rather than on the state.
        /// </summary>
        internal override SwqlExpression Visit(WithAllFeaturesClause withAllFeaturesClause)
        {
            QueryExecutionContext.Current.AllFeatures = true;
            return base.Visit(withAllFeaturesClause);
        }

        internal override SwqlExpression Visit(WithPragmaClause withPragmaClause)
        {
            if (withPragmaClause.Type.Equals("NOPLANCACHE"))
            {
                state.QueryPlanCacheable = false;
            }
            return base.Visit(withPragmaClause);
        }

        /// <summary>
        /// Allowed only at the top level, where the state has no outer query.
        /// </summary>
        internal override SwqlExpression Visit(WithGranularityClause withGranularityClause)
        {
            if (state.OuterQuery != null)
            {
                throw new ParserException("WITH GRANULARITY is not supported in subqueries.");
            }

            QueryExecutionContext.Current.SetGranularity(withGranularityClause.Granularity);
            return base.Visit(withGranularityClause);
        }

        /// <summary>
        /// Allowed only at the top level, where the state has no outer query.
        /// </summary>
        internal override SwqlExpression Visit(WithRowWindowClause withRowWindowClause)
        {
            if (state.OuterQuery != null)
            {
                throw new ParserException("WITH ROWS is not supported in subqueries.");
            }

            return base.Visit(withRowWindowClause);
        }

        /// <summary>
        /// The filter entity must exist in the schema before its condition is checked against that
        /// entity type.
        /// </summary>
        internal override SwqlExpression Visit(WithFilterOnClause withFilterOnClause)
        {
            IEntityType entity;
            if (!schema.GetEntity(withFilterOnClause.Entity.FullName, out entity))
            {
                throw new EntityNotFoundException(withFilterOnClause.Entity.FullName,
                                                  string.Format("Filter entity [{0}] not found in catalog",
                                                                withFilterOnClause.Entity.FullName));
            }

            WithFilterOnSemanticChecker.VerifyFilterCondition(withFilterOnClause, entity);

            return base.Visit(withFilterOnClause);
        }

        /// <summary>
        /// The flag stays raised while the sort columns are visited, so
        /// HandleNonQualifiedPropertyName tries selected outputs first.
        /// </summary>
        internal override SwqlExpression Visit(OrderByClause orderByClause)
        {
            insideOrderByClause = true;
            SwqlExpression result = base.Visit(orderByClause);
            insideOrderByClause = false;
            return result;
        }

        /// <summary>
        /// Throws only when two or more select columns have this alias (case-insensitive); zero or
        /// one match is accepted.
        /// </summary>
        private void CheckIfAmbiguousColumnReference(string member)
        {
            bool member_found = false;
            foreach (ColumnExpression column in currentSelect.SelectClause.Columns)
            {
                if (member.Equals(column.Alias, StringComparison.OrdinalIgnoreCase))
                {
                    if (member_found)
                    {
                        throw new ParserException(string.Format("Ambiguous column name {0}.", member));
                    }
                    member_found = true;
                }
            }
        }

        /// <summary>
        /// Resolves "source.Member". Entity sources resolve through TryGetProperty, name first.
        /// Subquery sources expose either a navigation property or a selected column, which is
        /// wrapped in a SubQueryPropertyRef for this level.
        /// </summary>
        private EntityExpression HandleQualifiedPropertyName(EntityExpression entityExpression)
        {
            EntityRef entityRef;
            if (!state.TryGetSource(entityExpression.QualifiedEntity.FullName, out entityRef, true))
            {
                throw new ParserException(
                    string.Format("Entity {0} not found in FROM clause for property {1}",
                                  entityExpression.QualifiedEntity.FullName, entityExpression.FullName));
            }

            var isSubQuery = entityRef is SubqueryEntityRef;

            // With an explicit column alias on an entity source, the reference is keyed by that
            // alias, so two columns selecting the same property under different aliases get
            // separate references.
            string matchName;
            if (currentAlias.Length > 0 && !isSubQuery)
            {
                // When the property has an alias, save the alias under that name.
                matchName = currentAlias;
            }
            else
            {
                // The entity name in SWQL is case insensitive, while the convention is to put the actual entity name into the [] brackets,
                // e.g. Orion.NCM.NodeProperties.NodeID. The alias needs to be unique, while it's not possible to reference it unless the
                // property alias is set explicitly, e.g. NodeID as NodeID.
                matchName = entityExpression.Member;
            }

            PropertyRef propertyRef;
            if (isSubQuery)
            {
                // A navigation property exposed by the subquery is registered on the outer
                // reference under the current alias, or its own alias when none is set. An
                // existing key is left as it is.
                var navigationPropertyRef = GetSubQueryNavigationProperty(matchName, entityRef);
                if (navigationPropertyRef != null)
                {
                    var key = string.IsNullOrEmpty(currentAlias) ? navigationPropertyRef.Alias : currentAlias;
                    if (!entityRef.NavigationPropertyRefs.ContainsKey(key))
                    {
                        entityRef.NavigationPropertyRefs.Add(key, navigationPropertyRef);
                    }
                    return new EntityExpression(entityExpression, null, null, new SubqueryNavigationPropertyRef(entityRef, navigationPropertyRef));
                }
                var subQuery = (SubqueryEntityRef)entityRef;
                // Otherwise the member must be one of the subquery's selected columns.
                if (!TryGetSubQueryProperty(matchName, subQuery, out propertyRef))
                {
                    throw new ParserException(
                        string.Format("Subquery {0} does not contain requested column {1}",
                                      entityRef.Alias, entityExpression.Member));
                }
                SubQueryPropertyRef localPropertyRef;
                // The wrapper is cached per statement by full name such as "q.Name". A new one is
                // made when none is cached or when the current alias differs, and it replaces the
                // cache entry. It is added to the outer reference under the subquery column's
                // alias unless a wrapper owned by that reference is already there.
                if (!state.SubQueryPropertyRefs.TryGetValue(entityExpression.FullName, out localPropertyRef) || (!string.IsNullOrEmpty(currentAlias) && !localPropertyRef.Alias.Equals(currentAlias, StringComparison.OrdinalIgnoreCase)))
                {
                    var parentAlias = propertyRef.Alias;
                    localPropertyRef = new SubQueryPropertyRef(parentAlias, propertyRef, subQuery);
                    state.SubQueryPropertyRefs[entityExpression.FullName] = localPropertyRef;
                    PropertyRef parentProperty;
                    if (!entityRef.PropertyRefs.TryGetValue(parentAlias, out parentProperty) || !(parentProperty is SubQueryPropertyRef) || parentProperty.Parent != entityRef)
                    {
                        entityRef.PropertyRefs.Add(parentAlias, localPropertyRef);
                    }
                }
                propertyRef = localPropertyRef;
            }
            else if (!TryGetProperty(entityRef, matchName, entityExpression.Member, isSubQuery, isSubQuery, out propertyRef))
            {
                // Entity sources use TryGetProperty with name lookup first and computed references
                // excluded.
                throw new ParserException(
                    string.Format("Entity {0} does not contain requested property {1}",
                                  entityRef.Entity.FullName, entityExpression.Member));
            }

            return new EntityExpression(entityExpression, null, propertyRef, null);
        }

        /// <summary>
        /// Resolves a bare "Member" by searching every source. Inside ORDER BY, selected outputs
        /// come first. Then a source already holding a matching reference is tried, and last a
        /// source whose schema has the property, which must be unique.
        /// </summary>
        private EntityExpression HandleNonQualifiedPropertyName(EntityExpression entityExpression)
        {
            // Inside ORDER BY, output aliases win, so "order by Total" binds to the selected
            // column named Total. A subquery-owned reference is wrapped for this level.
            if (this.insideOrderByClause)
            {
                PropertyRef selectedPropertyRef;
                if (this.state.SelectedProperties.TryGetValue(entityExpression.Member, out selectedPropertyRef))
                {
                    var innerQueryPropRef = selectedPropertyRef.Parent as SubqueryEntityRef;
                    if (innerQueryPropRef != null)
                    {
                        selectedPropertyRef = new SubQueryPropertyRef(selectedPropertyRef.Alias, selectedPropertyRef, innerQueryPropRef);
                    }

                    return new EntityExpression(entityExpression, null, selectedPropertyRef, null);
                }

                NavigationPropertyRef selectedNavPropertyRef;
                if (this.state.SelectedNavigationProperties.TryGetValue(entityExpression.Member, out selectedNavPropertyRef))
                {
                    return new EntityExpression(entityExpression, null, null, selectedNavPropertyRef);
                }
            }

            // check all entities for a property before checking all entities by name
            EntityRef matchingEntity = null;
            // The first pass uses the order of state.Sources. The first source holding a plain or
            // computed reference keyed by the member is chosen. A navigation reference whose
            // defined alias equals the member is returned immediately.
            foreach (var candidateEntity in state.Sources)
            {
                if (candidateEntity.PropertyRefs.ContainsKey(entityExpression.Member) || candidateEntity.ComputedPropertyRefs.ContainsKey(entityExpression.Member))
                {
                    matchingEntity = candidateEntity;
                    break;
                }
                NavigationPropertyRef navRef;
                if (candidateEntity.NavigationPropertyRefs.TryGetValue(entityExpression.Member, out navRef)
                    && navRef.AliasDefined
                    && string.Equals(navRef.Alias, entityExpression.Member, StringComparison.OrdinalIgnoreCase))
                {
                    return new EntityExpression(entityExpression, null, null, navRef);
                }
            }
            EntityRef matchingEntityByName = null;
            if (matchingEntity == null)
            {
                // The second pass runs only if the first found nothing. If the member is a schema
                // property of two different sources, the name is ambiguous: for "select Name from
                // A a join B b" with Name on both, it throws.
                foreach (var candidateEntity in state.Sources)
                {
                    if (candidateEntity.Entity.GetProperty(entityExpression.Member, true) != null)
                    {
                        if (matchingEntityByName != null && matchingEntityByName != candidateEntity)
                        {
                            throw new ParserException(string.Format("Ambiguous column name {0} between entities {1} and {2}.", entityExpression.Member, matchingEntityByName.Entity.FullName, candidateEntity.Entity.FullName));
                        }
                        matchingEntityByName = candidateEntity;
                    }
                }
            }

            EntityRef matchingByNameOrProperty;
            if (matchingEntity != null)
            {
                matchingByNameOrProperty = matchingEntity;
            }
            else if (matchingEntityByName != null)
            {
                matchingByNameOrProperty = matchingEntityByName;
            }
            else
            {
                throw new ParserException(
                    string.Format("Cannot resolve property {0}",
                                  entityExpression.Member));
            }

            var isSubQuery = matchingByNameOrProperty is SubqueryEntityRef;

            string matchName;
            if (currentAlias.Length > 0 && !isSubQuery)
            {
                // When the property has an alias, save the alias under that name.
                matchName = currentAlias;
            }
            else
            {
                // The entity name in SWQL is case insensitive, while the convention is to put the actual entity name into the [] brackets,
                // e.g. Orion.NCM.NodeProperties.NodeID. The alias needs to be unique, while it's not possible to reference it unless the
                // property alias is set explicitly, e.g. NodeID as NodeID.
                matchName = entityExpression.Member;
            }

            PropertyRef propertyRef;
            if (isSubQuery)
            {
                var subQuery = (SubqueryEntityRef)matchingByNameOrProperty;
                if (!TryGetSubQueryProperty(matchName, subQuery, out propertyRef))
                {
                    throw new ParserException(
                        string.Format("Subquery {0} does not contain requested column {1}",
                                      matchingByNameOrProperty.Alias, entityExpression.Member));
                }
                // The cache key is the alias of the subquery column's parent, a dot and the
                // member. This wrapper then follows the same rules as in
                // HandleQualifiedPropertyName.
                var derivedKey = propertyRef.Parent.Alias + "." + entityExpression.Member;
                SubQueryPropertyRef localPropertyRef;
                if (!state.SubQueryPropertyRefs.TryGetValue(derivedKey, out localPropertyRef) || (!string.IsNullOrEmpty(currentAlias) && !localPropertyRef.Alias.Equals(currentAlias, StringComparison.OrdinalIgnoreCase)))
                {
                    var parentAlias = propertyRef.Alias;
                    localPropertyRef = new SubQueryPropertyRef(parentAlias, propertyRef, subQuery);
                    state.SubQueryPropertyRefs[derivedKey] = localPropertyRef;
                    PropertyRef parentProperty;
                    if (!matchingByNameOrProperty.PropertyRefs.TryGetValue(parentAlias, out parentProperty) || !(parentProperty is SubQueryPropertyRef) || parentProperty.Parent != matchingByNameOrProperty)
                    {
                        matchingByNameOrProperty.PropertyRefs.Add(parentAlias, localPropertyRef);
                    }
                }
                propertyRef = localPropertyRef;
            }
            else if (!matchingByNameOrProperty.ComputedPropertyRefs.TryGetValue(entityExpression.Member, out propertyRef) && !TryGetProperty(matchingByNameOrProperty, matchName, entityExpression.Member, isSubQuery, true, out propertyRef))
            {
                // For entity sources, computed references keyed by the member are tried first,
                // then TryGetProperty with aliases first and computed references included.
                throw new ParserException(
                    string.Format("Entity {0} does not contain requested property {1}",
                                  matchingByNameOrProperty.Entity.FullName, entityExpression.Member));
            }

            // Entity name has just been inferred from the property or is a computed column; use the property alias
            var newQName = new QualifiedName(propertyRef.Parent.Alias);
            // The bare name is rewritten with the owning reference's alias as qualifier, so "Name"
            // is then treated like "t.Name".
            return new EntityExpression(newQName, entityExpression.Member, entityExpression.ResultType, entityExpression.ProcessingState, propertyRef, entityExpression.NavigationPropertyRef);
        }

        /// <summary>
        /// Resolves "source.Nav1...NavN.Member". Each navigation property is found on the current
        /// entity type and the walk moves along the relationship. The member must exist on the
        /// final type, and one NavigationPropertyRef per key is stored on the source reference.
        /// </summary>
        private EntityExpression HandleNavigationProperty(EntityExpression entityExpression, string srcEntityName, string[] navigationPropertyNames)
        {
            // Handle the navigation property
            EntityRef entityRef;
            if (!state.TryGetSource(srcEntityName, out entityRef, true))
            {
                throw new ParserException(
                    string.Format("Entity {0} not found in FROM clause for navigation property {1}",
                                  srcEntityName, entityExpression.FullName));
            }

            var entity = entityRef.Entity;
            var navChain = new List<NavigationProperty>();
            // Build a navigation chain
            foreach (string navPropertyName in navigationPropertyNames)
            {
                // For "t.Node.Name": Node is found on t's type. If that type is the relationship
                // source, or inherits from it or is inherited by it, the walk moves to the target
                // type; otherwise it moves to the source type. Name is then checked there.
                NavigationProperty navigationProperty = FindNavigationProperty(entity, navPropertyName);
                if (navigationProperty == null)
                {
                    throw new ParserException(
                        string.Format("Entity {0} does not contain requested navigation property {1}",
                                      entity.FullName, navPropertyName));
                }

                navChain.Add(navigationProperty);
                if (entity == navigationProperty.Relationship.Source.EntityType || entity.InheritsFrom(navigationProperty.Relationship.Source.EntityType.Identity) || navigationProperty.Relationship.Source.EntityType.InheritsFrom(entity.Identity))
                {
                    entity = navigationProperty.Relationship.Target.EntityType;
                }
                else
                {
                    entity = navigationProperty.Relationship.Source.EntityType;
                }
            }

            // Verify the property exists on the last entity
            if (entity.GetProperty(entityExpression.Member, true) == null)
            {
                // The member is checked only on the entity reached at the end of the chain.
                throw new ParserException(
                    string.Format("Entity {0} does not contain requested property {1} of navigation property {2}",
                                  entity.FullName, entityExpression.Member, entityExpression.QualifiedEntity));
            }

            // Combine names into a single alias if one is not provided
            string key = string.Join("_", navigationPropertyNames) + "_" + entityExpression.Member;
            // For example, the key is "Node_Name", or "Node_Name_N" when the column has alias N.
            // The same path and alias therefore reuse one reference.
            if (!string.IsNullOrEmpty(currentAlias))
            {
                key += "_" + currentAlias;
            }

            NavigationPropertyRef navigationPropertyRef;
            // The key doubles as the reference's alias and output name.
            if (!entityRef.NavigationPropertyRefs.TryGetValue(key, out navigationPropertyRef))
            {
                navigationPropertyRef = new NavigationPropertyRef(entityRef, navigationPropertyNames, navChain) { Alias = key, OutputName = key };
                entityRef.NavigationPropertyRefs.Add(key, navigationPropertyRef);
            }

            return new EntityExpression(entityExpression, null, null, navigationPropertyRef);
        }

        /// <summary>
        /// The property is first looked up directly, with inherited ones unwrapped. If that finds
        /// nothing, the derived types are searched. Several derived matches are accepted only when
        /// their Relationship objects compare equal with !=; otherwise the reference is ambiguous.
        /// </summary>
        private static NavigationProperty FindNavigationProperty(EntityType entity, string navPropertyName)
        {
            NavigationProperty navigationProperty = GetNavigationProperty(entity.GetProperty(navPropertyName, true));
            // look through the inheritance hierarchy, there might be a matching property in a subtype
            // if any navigation properties match, the relationship must be the same, or an exception is thrown
            if (navigationProperty == null)
            {
                foreach (EntityType derivedType in entity.GetDerivedTypes(true))
                {
                    NavigationProperty derivedTypeProperty = GetNavigationProperty(derivedType.GetProperty(navPropertyName, true));
                    if (derivedTypeProperty != null)
                    {
                        if (navigationProperty == null)
                        {
                            navigationProperty = derivedTypeProperty;
                        }
                        else if (navigationProperty.Relationship != derivedTypeProperty.Relationship)
                        {
                            throw new ParserException(
                                string.Format("Ambiguous reference to navigation property '{0}' found on entities '{1}' and '{2}'", navPropertyName, navigationProperty.Parent.Identity,
                                              derivedTypeProperty.Parent.Identity));
                        }
                    }
                }
            }
            return navigationProperty;
        }

        /// <summary>
        /// An inherited property is unwrapped to its original; anything that is not a navigation
        /// property, including null, yields null.
        /// </summary>
        private static NavigationProperty GetNavigationProperty(Property property)
        {
            NavigationProperty navigationProperty;
            if (property is InheritedProperty)
            {
                navigationProperty = (property as InheritedProperty).OriginalProperty as NavigationProperty;
            }
            else
            {
                navigationProperty = property as NavigationProperty;
            }
            return navigationProperty;
        }

        // Microsoft's guidelines recommend using the Try* syntax instead of returning null for success/failure, and params should be out, only return method objects like PropertyReference
        private static bool TryGetProperty(EntityRef entityRef, string key, string propertyName, bool includeComputedPropertyRefs, bool matchAliasesFirst, out PropertyRef propertyRef)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            if (matchAliasesFirst)
            {
                if (TryGetPropertyByAlias(key, entityRef, includeComputedPropertyRefs, out propertyRef))
                {
                    return true;
                }
                if (TryGetPropertyByName(key, entityRef, propertyName, out propertyRef))
                {
                    return true;
                }
            }
            else
            {
                if (TryGetPropertyByName(key, entityRef, propertyName, out propertyRef))
                {
                    return true;
                }
                if (TryGetPropertyByAlias(key, entityRef, includeComputedPropertyRefs, out propertyRef))
                {
                    return true;
                }
            }

            propertyRef = null;
            return false;
        }

        /// <summary>
        /// Alias matching is a case-insensitive scan of the values. The first match in enumeration
        /// order wins, and plain references come before computed ones.
        /// </summary>
        private static bool TryGetPropertyByAlias(string key, EntityRef entityRef, bool includeComputedPropertyRefs, out PropertyRef propertyRef)
        {
            foreach (PropertyRef candidateProperty in entityRef.PropertyRefs.Values)
            {
                if (candidateProperty.Alias.Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    propertyRef = candidateProperty;
                    return true;
                }
            }

            if (includeComputedPropertyRefs)
            {
                foreach (PropertyRef candidateProperty in entityRef.ComputedPropertyRefs.Values)
                {
                    if (candidateProperty.Alias.Equals(key, StringComparison.OrdinalIgnoreCase))
                    {
                        propertyRef = candidateProperty;
                        return true;
                    }
                }
            }

            propertyRef = null;
            return false;
        }

        /// <summary>
        /// A direct key lookup in the subquery's selected columns, using that dictionary's own
        /// comparer.
        /// </summary>
        private static bool TryGetSubQueryProperty(string key, SubqueryEntityRef entityRef, out PropertyRef propertyRef)
        {
            return entityRef.SelectedPropertyRefs.TryGetValue(key, out propertyRef);
        }

        /// <summary>
        /// The property name must exist on the entity's schema type. For an entity source, the
        /// reference stored under the key is reused if it points to the same property. Otherwise a
        /// new reference is made, and its key gets a counter suffix when taken: "Name" taken gives
        /// "Name1", then "Name2". A subquery reference only returns what is already stored under
        /// the key.
        /// </summary>
        private static bool TryGetPropertyByName(string key, EntityRef entityRef, string propertyName, out PropertyRef propertyRef)
        {
            if (entityRef.Entity != null)
            {
                Property property = entityRef.Entity.GetProperty(propertyName, true);
                if (property != null)
                {
                    entityRef.PropertyRefs.TryGetValue(key, out propertyRef);
                    if (!(entityRef is SubqueryEntityRef))
                    {
                        if (propertyRef == null || !propertyRef.Property.Equals(property))
                        {
                            propertyRef = new PropertyRef(entityRef, property, entityRef.Entity.FullName + "." + propertyName);

                            if (entityRef.PropertyRefs.ContainsKey(key))
                            {
                                int counter = 1;
                                while (entityRef.PropertyRefs.ContainsKey(key + counter))
                                {
                                    counter++;
                                }
                                key += counter;
                            }
                            propertyRef.OutputName = propertyRef.Alias = key;
                            entityRef.PropertyRefs.Add(key, propertyRef);
                        }
                    }
                    return true;
                }
            }
            propertyRef = null;
            return false;
        }

        /// <summary>
        /// Returns null when the alias is not a known subquery. The subquery's selected navigation
        /// properties are checked first, then the navigation references of each of its sources in
        /// order.
        /// </summary>
        private NavigationPropertyRef GetSubQueryNavigationProperty(string key, EntityRef entityRef)
        {
            PreProcessorState result;
            if (!state.SubQueries.TryGetValue(entityRef.Alias, out result))
            {
                return null;
            }
            NavigationPropertyRef navigationPropertyRef;
            if (result.SelectedNavigationProperties.TryGetValue(key, out navigationPropertyRef))
            {
                return navigationPropertyRef;
            }
            foreach (var source in result.Sources)
            {
                if (source.NavigationPropertyRefs.TryGetValue(key, out navigationPropertyRef))
                {
                    return navigationPropertyRef;
                }
            }

            return null;
        }

        /// <summary>
        /// Shared by expression columns and entity columns so both report a duplicate alias with
        /// the same message.
        /// </summary>
        private static Exception CreateAliasAlreadyDefinedException(string alias)
        {
            return new ParserException(string.Format("Alias [{0}] already defined", alias));
        }
    }
}
