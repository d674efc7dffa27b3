/*
 * Rewrites a parsed query so that each navigation-property reference, such as
 * alias.NavProp.Member, becomes a plain property reference on a newly registered source, reached
 * through generated LEFT joins. The class is a tree-duplicating visitor. It visits SELECT, WHERE,
 * GROUP BY, ORDER BY, RETURN, UNION and WITH first, and while doing so it collects the needed
 * joins in additionalJoins. FROM is visited last, so those joins can be placed among the existing
 * ones in dependency order. Subqueries get a nested expander built with their own state. If a join
 * had to be wrapped into a subquery, or a navigation property was expanded inside a subquery, the
 * result is rewritten through propertyAliases, duplicated again and flagged for restart.
 */
using System;
using System.Collections.Generic;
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
    /// <summary>
    /// Acts as a pre-processing step. Its per-statement context lives in the fields below and is
    /// filled in as the visit proceeds, so a statement's pieces must be visited in the order given
    /// by GetProcessingOrder.
    /// </summary>
    internal class NavigationPropertyExpander : ParseTreeDuplicator, IPreProcessorStep
    {
        private readonly ISchema schema;
        /// <summary>
        /// Holds the sources, subqueries, root entity and outer query of the statement being
        /// processed. It is set by Process, or passed to the private constructor when handling a
        /// subquery.
        /// </summary>
        private PreProcessorState state;
        /// <summary>
        /// True while the top-level SelectStatement is being visited, so any SelectStatement
        /// reached in the meantime is treated as a subquery and handed to a nested expander.
        /// </summary>
        private bool processingSelect;
        /// <summary>
        /// True while a FROM source is being visited, so entity names that name a source are left
        /// unexpanded.
        /// </summary>
        private bool inSource;
        /// <summary>
        /// Set when a join was wrapped into a subquery, or a navigation property was expanded while
        /// an outer query exists. It triggers the alias rewrite, a second duplication pass and
        /// state.Restart.
        /// </summary>
        private bool mustCleanAndRestart;
        /// <summary>
        /// Joins generated by the relationship handlers. They are only merged into the tree when
        /// the FROM clause is visited, which is why FROM comes last in the processing order.
        /// </summary>
        private List<JoinClause> additionalJoins = new List<JoinClause>();
        /// <summary>
        /// Maps property refs that ended up inside a wrapping subquery to the outer alias.column
        /// expression that now exposes them; ExpressionRewriter uses it to redirect references.
        /// </summary>
        private Dictionary<PropertyRef, EntityExpression> propertyAliases = new Dictionary<PropertyRef, EntityExpression>();
        /// <summary>
        /// Select columns keyed by alias. ORDER BY items that refer to an already expanded select
        /// column reuse it, and Dictionary.Add throws if two columns share an alias.
        /// </summary>
        private Dictionary<string, ColumnExpression> processedColumns = new Dictionary<string, ColumnExpression>();
        /// <summary>
        /// True while an ORDER BY column is being visited; Visit(EntityExpression) reads it to find
        /// select aliases.
        /// </summary>
        private bool inOrder;

        /// <summary>
        /// Used only for subqueries, where the subquery's own state is known up front; both
        /// arguments are required.
        /// </summary>
        private NavigationPropertyExpander(PreProcessorState state, ISchema schema)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }
            if (schema == null)
            {
                throw new ArgumentNullException("schema");
            }

            this.state = state;
            this.schema = schema;
        }

        /// <summary>
        /// The state stays null until Process supplies it, so Process must run before any Visit
        /// method.
        /// </summary>
        public NavigationPropertyExpander(ISchema schema)
        {
            if (schema == null)
            {
                throw new ArgumentNullException("schema");
            }

            this.schema = schema;
        }

        #region IPreProcessorStep Members

        /// <summary>
        /// Nothing is checked before this step runs.
        /// </summary>
        public void CheckPreConditions(SelectStatement processedStatement)
        {
        }

        /// <summary>
        /// Stores the state, visits the statement, and on a restart request runs a plain duplicator
        /// over the result so the rewritten URIs form a consistent tree.
        /// </summary>
        public SelectStatement Process(SelectStatement selectStatement, PreProcessorState state)
        {
            if (selectStatement == null)
            {
                throw new ArgumentNullException("selectStatement");
            }
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            this.state = state;

            // Accept dispatches to Visit(SelectStatement) below, which marks this as the top-level
            // statement.
            SelectStatement result = (SelectStatement)selectStatement.Accept(this);

            if (this.mustCleanAndRestart)
            {
                // Run the duplicator over this statement again to ensure we have a clean parse tree.
                // This is needed because URIs are created instead of alias.prop
                ParseTreeDuplicatorNoState duplicator = new ParseTreeDuplicatorNoState();
                result = (SelectStatement)result.Accept(duplicator);
                // Sets the state's Restart flag whenever a join was wrapped into a subquery or a
                // subquery expansion asked for it.
                state.Restart = true;
            }

            return result;
        }

        public void CheckPostConditions(SelectStatement processedStatement)
        {
            // The check runs as a visitor over the whole processed tree.
            processedStatement.Accept(new AllEntityExpressionsHavePropertyRefs());
        }

        #endregion

        /// <summary>
        /// Top-level statements are visited here directly. A statement met while processingSelect
        /// is already true is a subquery and gets a fresh expander.
        /// </summary>
        internal override SwqlExpression Visit(SelectStatement statement)
        {
            if (this.processingSelect)
            {
                //We are processing a subquery
                NavigationPropertyExpander expander = new NavigationPropertyExpander(state.SubQueries[statement.Tag], schema);
                SelectStatement result = (SelectStatement)statement.Accept(expander);
                // A restart needed inside the subquery must also surface from the outer statement,
                // because only the top-level Process acts on the flag.
                if (expander.mustCleanAndRestart)
                {
                    this.mustCleanAndRestart = true;
                }
                return result;
            }

            this.processingSelect = true;
            SelectStatement tmp = (SelectStatement)base.Visit(statement);

            if (this.mustCleanAndRestart)
            {
                // References to properties now hidden inside wrapping subqueries are redirected to
                // the exposed column aliases recorded in propertyAliases.
                tmp = (SelectStatement)ExpressionRewriter.RewriteExpression(tmp, propertyAliases);
            }

            // Cleared so a later Process call on the same instance treats its statement as top
            // level again.
            this.processingSelect = false;

            return tmp;
        }

        /// <summary>
        /// Select comes before OrderBy, so processedColumns is filled by the time ORDER BY items
        /// look up select aliases. From comes last, so every generated join already exists when the
        /// FROM clause is rebuilt.
        /// </summary>
        protected override IEnumerable<ParseTreeDuplicatorNoState.StatementPiece> GetProcessingOrder()
        {
            yield return ParseTreeDuplicatorNoState.StatementPiece.Select;
            yield return ParseTreeDuplicatorNoState.StatementPiece.Where;
            yield return ParseTreeDuplicatorNoState.StatementPiece.GroupBy;
            yield return ParseTreeDuplicatorNoState.StatementPiece.OrderBy;
            yield return ParseTreeDuplicatorNoState.StatementPiece.Return;
            yield return ParseTreeDuplicatorNoState.StatementPiece.Union;
            yield return ParseTreeDuplicatorNoState.StatementPiece.With;
            yield return ParseTreeDuplicatorNoState.StatementPiece.From; // For nav prop we have to visit SUBQUERY first
        }

        /// <summary>
        /// Visits sources and joins, then places each generated join. A join whose ON clause
        /// depends on nothing outside the main sources goes first. A join needed by an existing
        /// join's ON clause forces that join into a subquery. Any other join goes right after the
        /// last join it depends on.
        /// </summary>
        internal override SwqlExpression Visit(FromClause from)
        {
            // Tracks whether any piece came back different, so an unchanged FROM clause is
            // returned as the same object.
            bool changed = false;
            List<SourceExpression> sources = new List<SourceExpression>();
            foreach (SourceExpression source in from.Sources)
            {
                SourceExpression visited = source.Accept(this) as SourceExpression;
                sources.Add(visited);
                changed |= (visited != source);
            }

            // Since we are inserting joins into the from clause at the end (or we should be), 
            // we need to move all the on clauses over.
            List<JoinClause> joins = new List<JoinClause>();
            foreach (JoinClause join in from.Joins)
            {
                JoinClause visited = join.Accept(this) as JoinClause;
                joins.Add(visited);
                changed |= (visited != join);
            }

            // Placement runs in the order the joins were generated, so a join inserted earlier can
            // satisfy the dependencies of a later one.
            foreach (JoinClause currentJoin in additionalJoins)
            {
                // Are we already joined?
                if (joins.All(j => j.ToString() != currentJoin.ToString()))
                {
                    // No one references the new join. Add it first.
                    List<EntityRef> onEntityRefs = EntityRefFinder.FindEntityRefs(currentJoin.OnFragment);
                    onEntityRefs = onEntityRefs.Except(sources.Select(s => s.EntityRef)).ToList();
                    onEntityRefs.Remove(currentJoin.Source.EntityRef);
                    if (!onEntityRefs.Any())
                    {
                        joins.Insert(0, currentJoin);
                        changed = true;
                        continue;
                    }

                    // Walks the existing joins in order, removing each one's source from the
                    // outstanding dependencies. If neither a matching ON clause nor an empty
                    // dependency set turns up, the loop ends without inserting the join.
                    for (int i = 0; i < joins.Count; i++)
                    {
                        JoinClause existingJoin = joins[i];
                        List<EntityRef> entityRefs = EntityRefFinder.FindEntityRefs(existingJoin.OnFragment);
                        // The existing join's ON clause uses the new join's source, so the new
                        // join has to be available before it. The existing source is replaced by a
                        // subquery that contains the new join.
                        if (entityRefs.Contains(currentJoin.Source.EntityRef))
                        {
                            // we need to insert the new join right after the join with the matching ON clause.
                            // use a sub query so other joins reference it.
                            List<ColumnExpression> columns = new List<ColumnExpression>();
                            // Every column of the wrapping subquery gets a fresh alias from an
                            // AliasManager with the prefix "nav".
                            AliasManager manager = new AliasManager("nav");
                            // Exposes every property referenced on either the existing source or
                            // the new join's source, so outside references can still reach them
                            // through the subquery alias.
                            foreach (PropertyRef refProp in existingJoin.Source.EntityRef.PropertyRefs.Values.Concat(currentJoin.Source.EntityRef.PropertyRefs.Values))
                            {
                                string alias = manager.Next();
                                // A subquery property ref is unwrapped to its target. Computed
                                // refs are selected by their alias because they have no underlying
                                // schema property name.
                                PropertyRef searchPropRef = refProp is SubQueryPropertyRef ? (refProp as SubQueryPropertyRef).TargetPropertyRef : refProp;
                                string propertyName = searchPropRef is ComputedPropertyRef ? searchPropRef.Alias : searchPropRef.Property.Name;

                                columns.Add(new ColumnExpression(new EntityExpression(new QualifiedName(refProp.Parent.Alias, propertyName)), alias));

                                // Records, for example, that a ref now selected as column alias A
                                // of subquery S must be written S.A; the rewrite in
                                // Visit(SelectStatement) applies these mappings.
                                propertyAliases[searchPropRef] = new EntityExpression(new QualifiedName(existingJoin.Source.Alias, alias));
                            }

                            // Selects those columns from the existing source with the new join
                            // attached. A duplicator pass turns the hand-built nodes into a
                            // regular tree.
                            SelectStatement subQuery = new SelectStatement(
                                new SelectClause(columns),
                                new FromClause(
                                    new[] { existingJoin.Source },
                                    new[] { currentJoin }
                                )
                            )
                                .Accept(new ParseTreeDuplicatorNoState()) as SelectStatement;
                            // The replacement keeps the original alias, join type and ON clause,
                            // so the existing join's condition still refers to the same names.
                            joins[i] = new JoinClause(new SourceExpression(subQuery, existingJoin.Source.Alias), existingJoin.Type, existingJoin.OnFragment);
                            changed = true;
                            mustCleanAndRestart = true;
                            break;
                        }

                        // Example: outstanding {A, B} with joins [A-join, B-join] gives {B} after
                        // index 0 and {} after index 1, so the new join lands at index 2.
                        onEntityRefs.Remove(existingJoin.Source.EntityRef);
                        if (!onEntityRefs.Any())
                        {
                            joins.Insert(i + 1, currentJoin);
                            changed = true;
                            break;
                        }
                    }
                }
            }

            // Returning the original node when nothing changed avoids allocating a new FROM
            // clause.
            if (!changed)
            {
                return from;
            }

            return new FromClause(sources, joins);
        }

        /// <summary>
        /// The try/finally makes sure inSource is cleared even if visiting the source throws.
        /// </summary>
        internal override SwqlExpression Visit(SourceExpression source)
        {
            inSource = true;
            try
            {
                return base.Visit(source);
            }
            finally
            {
                inSource = false;
            }
        }

        /// <summary>
        /// Expands entity names of the form source.NavProp[.more].Member. Names inside FROM
        /// sources, one-component names and expressions not flagged EntityDefined are left to the
        /// base duplicator.
        /// </summary>
        internal override SwqlExpression Visit(EntityExpression entityExpression)
        {
            if (inSource)
            {
                return base.Visit(entityExpression);
            }
            
            if (!entityExpression.EntityDefined)
            {
                ColumnExpression column;
                // In ORDER BY, an unexpanded reference whose navigation property alias matches an
                // already processed select column reuses that column's property ref and result
                // type, instead of expanding the navigation again.
                if (inOrder && entityExpression.NavigationPropertyRef != null && processedColumns.TryGetValue(entityExpression.NavigationPropertyRef.Alias, out column))
                {
                    return new EntityExpression(entityExpression, entityExpression.ProcessingState, column.PropertyRef, null, column.ResultType);
                }
                
                return base.Visit(entityExpression);
            }
            string[] nameComponents = entityExpression.QualifiedEntity.Components.ToArray();
            // At least a source name and a navigation property name are needed to expand.
            if (nameComponents.Length < 2)
            {
                return base.Visit(entityExpression);
            }

            // Only unbound expressions may be expanded; one that already has a property ref means
            // an earlier step resolved it.
            if (entityExpression.PropertyRef != null)
            {
                throw new ParserException("entity expression already has a property reference");
            }

            // A null chain key makes HandleNavigationProperty derive it from the source and
            // navigation property names.
            return HandleNavigationProperty(entityExpression, nameComponents[0], nameComponents[1], null);
        }

        /// <summary>
        /// After the base visit has expanded any navigation properties in the column, it attaches
        /// an XmlPath that tells the result writer where the value sits. It then records the column
        /// in processedColumns.
        /// </summary>
        internal override SwqlExpression Visit(ColumnExpression column)
        {
            ColumnExpression result = (ColumnExpression)base.Visit(column);

            if (result.Expression.ExpressionKind == ExpressionKind.Entity)
            {
                // The navigation property ref is read from the original expression, as it was
                // before the visit.
                EntityExpression entity = (EntityExpression)column.Expression;
                if ((result.XmlPath == null) && entity.NavigationPropertyRef != null)
                {
                    // The expression was once an entity, but it was somehow bound to a nav prop.  We need to build the XmlPath since we will write the query
                    // with a blend of SQL and SWQL.
                    var xmlpath = new List<XmlPathSegment>();
                    
                    // For alias E navigating through one property P to type T, the path is
                    // Entity(E), NavigationProperty(P), Entity(T) with T's dynamic flag, then
                    // Property(name).
                    xmlpath.Add(new XmlPathEntity(entity.NavigationPropertyRef.Parent.Alias, entity.NavigationPropertyRef.Parent.Entity.Identity));
                    foreach (var navProp in entity.NavigationPropertyRef.NavigationProperties)
                    {
                        xmlpath.Add(new XmlPathNavigationProperty(navProp.Name));
                        xmlpath.Add(new XmlPathEntity(navProp.TargetEntityType.Name, navProp.TargetEntityType.Identity){IsDynamic=navProp.TargetEntityType.IsDynamic});
                    }

                    string propertyName = entity.NavigationPropertyRef.OutputName;
                    // When the navigation property ref has no usable output name (blank or
                    // whitespace), the column alias names the final path segment.
                    if (String.IsNullOrWhiteSpace(propertyName))
                    {
                        propertyName = column.Alias;
                    }

                    xmlpath.Add(new XmlPathProperty(propertyName));

                    // Inside this branch the expression kind is always Entity, so the conditional
                    // always passes a null property ref.
                    result = new ColumnExpression(result.Expression, result.Alias,
                                      result.Expression.ExpressionKind == ExpressionKind.Entity ? null : result.PropertyRef, 
                                      new XmlPath(xmlpath));
                }
            }
            else
            {
                // A non-entity column, such as a function or arithmetic expression, that contains
                // navigation properties becomes a computed property.
                List<EntityExpression> navigationProperties = NavigationPropertyFinder.FindNavigationProperties(result.Expression);
                //Check for expressions with navigation properties
                if (navigationProperties.Count > 0)
                {
                    EntityRef sourceEntityRef = null;
                    foreach (EntityExpression entityExpression in navigationProperties)
                    {   
                        // Every navigation property in one column must belong to the same parent
                        // entity ref, compared by reference, because the computed value is
                        // attached to that single entity.
                        if (sourceEntityRef != null && !ReferenceEquals(sourceEntityRef, entityExpression.PropertyRef.Parent))
                        {
                            throw new ParserException("An expression part of a column selector cannot reference navigation properties from two different entities.");
                        }
                        sourceEntityRef = entityExpression.PropertyRef.Parent;
                    }

                    // The computed ref and its XmlPath hang off the statement's root entity under
                    // the column alias.
                    var computedPropertyRef = new ComputedPropertyRef(column.Alias) { OutputName = column.Alias, Parent = this.state.RootEntity };

                    List<XmlPathSegment> xmlpath = new List<XmlPathSegment>
                    {
                        new XmlPathEntity(this.state.RootEntity.Alias, this.state.RootEntity.Entity.Identity),
                        new XmlPathProperty(column.Alias),
                    };

                    result = new ColumnExpression(result.Expression, result.Alias, computedPropertyRef, new XmlPath(xmlpath));

                    PropertyRef oPropRef;
                    // Reusing an alias is accepted only when the existing computed ref has the
                    // same identity; a different identity under the same alias throws.
                    if (!sourceEntityRef.ComputedPropertyRefs.TryGetValue(result.Alias, out oPropRef))
                    {
                        sourceEntityRef.ComputedPropertyRefs.Add(result.Alias, result.PropertyRef);
                    }
                    else if(oPropRef.Identity != result.PropertyRef.Identity)
                    {
                        throw new ParserException(string.Format("Duplicate alias '{0}' for two different properties: {1}, {2}", result.Alias, oPropRef.Identity, result.PropertyRef.Identity));
                    }
                }
            }

            // Dictionary.Add throws ArgumentException when two select columns share an alias.
            this.processedColumns.Add(result.Alias, result);
            return result;
        }

        /// <summary>
        /// The try/finally keeps inOrder from leaking into later pieces if the visit throws.
        /// </summary>
        internal override SwqlExpression Visit(OrderByColumn sortColumn)
        {
            inOrder = true;
            try
            {
                return base.Visit(sortColumn);
            }
            finally
            {
                inOrder = false;
            }
        }
        
        /// <summary>
        /// Expands the first navigation property of the chain: it finds the source, decides the
        /// join style from the relationship base type, registers a target source and generates its
        /// joins. The final link resolves the member to a property ref; otherwise the method
        /// recurses on the remaining chain with the target as the new source.
        /// </summary>
        private EntityExpression HandleNavigationProperty(EntityExpression entityExpression, string srcEntityName, string navigationPropertyName, string navPropChainKey)
        {
            // The navigation property ref must already be bound; this step only expands bindings,
            // it does not resolve names.
            if (entityExpression.NavigationPropertyRef == null)
            {
                throw new InvalidOperationException(string.Format("Navigation property {0} should be bound", entityExpression.FullName));
            }

            EntityRef srcEntity;

            if (!this.state.TryGetSource(srcEntityName, out srcEntity, true))
            {
                throw new InvalidOperationException(string.Format("Could not find source {0} in the list of sources", srcEntityName));
            }

            // Only the first link is handled in this call; the recursion below consumes the rest.
            NavigationProperty navigationProperty = entityExpression.NavigationPropertyRef.NavigationProperties.First();
            RelationshipEnd sourceEnd, targetEnd;
            GetSourceAndTargetEnd(srcEntity, navigationProperty, out sourceEnd, out targetEnd);

            // Both targets are built from the two relationship ends, so sourceTarget describes the
            // navigating side and targetTarget the side being reached.
            var sourceTarget = GetExpanderTarget(srcEntity, sourceEnd);
            var targetTarget = GetExpanderTarget(srcEntity, targetEnd);

            #region :(
            if (string.IsNullOrEmpty(navPropChainKey))
            {
                // For source N and property Parent the key is "N.Parent"; recursive calls extend
                // it, e.g. "N.Parent.Owner".
                navPropChainKey = srcEntityName + '.' + navigationProperty.Name;
            }

            EntityRef targetEntityRef;

            bool isReference = navigationProperty.Relationship.BaseTypeName.Equals("System.Reference", StringComparison.Ordinal);
            bool isReliance = navigationProperty.Relationship.BaseTypeName.Equals("System.Reliance", StringComparison.Ordinal);
            // Reference and reliance relationships also use the hosting-style direct join when
            // either end lacks primary key mappings, because the two-step join through the
            // relationship entity needs mappings on both ends.
            bool isHosting = navigationProperty.Relationship.BaseTypeName.Equals("System.Hosting", StringComparison.Ordinal) ||
                             (isReference || isReliance) && !(sourceTarget.PrimaryKeyMappings.Any() && targetTarget.PrimaryKeyMappings.Any());

            // Example: key "N.Parent" with relationship identity "Rel" gives "N_Parent_Rel". Dots
            // become underscores so the alias is a single name.
            string navJoinAlias = (navPropChainKey + '_' + navigationProperty.Relationship.Identity).Replace('.', '_');
            string targetAlias = navJoinAlias;
            int suffix = 1;
            // For hosting joins, an alias already used by a source that has no matching generated
            // join is skipped by appending 2, 3, and so on. An alias that already has a matching
            // hosting join is reused, so repeated navigations share one join.
            while (isHosting)
            {
                JoinClause hostingJoin = GetHostingJoin(targetTarget.EntityType, targetAlias);
                if (hostingJoin == null && this.state.ContainsSource(targetAlias))
                {
                    targetAlias = navJoinAlias + (++suffix);
                }
                else
                {
                    break;
                }
            }

            // The target source is created only when the alias is not yet registered, so repeated
            // navigations to the same alias share one EntityRef.
            if (!this.state.TryGetSource(targetAlias, out targetEntityRef, false))
            {
                targetEntityRef = new EntityRef(targetTarget.EntityType) { Alias = targetAlias };
                this.state.AddSource(targetAlias, targetEntityRef);
            }

            // The navigation property ref's alias keys the property and navigation refs created on
            // the target, so the same reference met twice reuses them.
            string navJoinMemberName = entityExpression.NavigationPropertyRef.Alias;

            if (isHosting)
            {
                HandleHostingRelationship(srcEntity, targetEntityRef, sourceTarget, targetTarget);
            }
            else if (isReference || isReliance)
            {
                HandleReferencesRelationship(srcEntity, targetEntityRef, navigationProperty, sourceTarget, targetTarget);
            }
            else
            {
                throw new InvalidOperationException(string.Format("Unsupported relationship type {0}", navigationProperty.Relationship.BaseTypeName));
            }
            #endregion

            // With one navigation property left, the remaining member is an ordinary property of
            // the target type.
            if (entityExpression.NavigationPropertyRef.NavigationProperties.Count() == 1)
            {
                // Assume we are done with the navigation property expansion. All remaining are property selectors.
                Property property = targetTarget.EntityType.GetProperty(entityExpression.Member, true);
                if (property == null)
                {
                    throw new ParserException(string.Format("Property {0} not found on target of navigation property {1}.{2}", entityExpression.Member, srcEntityName, navigationPropertyName));
                }
                
                PropertyRef propRef;
                // Creates the property ref only on first use of this navigation alias; later uses
                // return the same ref.
                if (!targetEntityRef.PropertyRefs.TryGetValue(navJoinMemberName, out propRef))
                {
                    string fullName = string.Format("{0}.{1}", targetEntityRef.Alias, entityExpression.Member);
                    propRef = new PropertyRef(targetEntityRef, property, fullName) { Alias = navJoinMemberName };
                    propRef.OutputName = entityExpression.NavigationPropertyRef.OutputName;
                    targetEntityRef.PropertyRefs.Add(navJoinMemberName, propRef);
                }

                if (this.state.OuterQuery != null)
                {
                    // We should only set this true if our nav prop is in the where clause!
                    // If its in the select, then well have to run a second phase
                    this.mustCleanAndRestart = true;
                }

                // The expanded expression is plain targetAlias.Property, already bound to its
                // property ref.
                return new EntityExpression(new QualifiedName(targetEntityRef.Alias, propRef.Property.Name), null, default(TypeInformation), null, propRef);
            }
            else
            {
                // Example: for N.Parent.Owner.Name, this call joins Parent, builds a ref on the
                // Parent target with the remaining names [Owner], and recurses with that target
                // alias and key "N.Parent.Owner".
                NavigationPropertyRef newNavigationPropertyRef;
                if (!targetEntityRef.NavigationPropertyRefs.TryGetValue(navJoinMemberName, out newNavigationPropertyRef))
                {
                    newNavigationPropertyRef = new NavigationPropertyRef(targetEntityRef,
                                                                                      entityExpression.NavigationPropertyRef.Names.Skip(1),
                                                                                      entityExpression.NavigationPropertyRef.NavigationProperties.Skip(1))
                                                        {
                                                            OutputName = entityExpression.NavigationPropertyRef.OutputName,
                                                            Alias = navJoinMemberName
                                                        };
                    targetEntityRef.NavigationPropertyRefs.Add(navJoinMemberName, newNavigationPropertyRef);
                }

                List<string> qualifiedNameComponents = new List<string> { targetEntityRef.Alias };
                qualifiedNameComponents.AddRange(newNavigationPropertyRef.Names);
                EntityExpression newEntityExpression = new EntityExpression(new QualifiedName(qualifiedNameComponents),
                                                                            entityExpression.Member, default(TypeInformation), null, null,
                                                                            newNavigationPropertyRef);

                if (this.state.OuterQuery != null)
                {
                    // We should only set this true if our nav prop is in the where clause!
                    // If its in the select, then well have to run a second phase
                    this.mustCleanAndRestart = true;
                }

                return HandleNavigationProperty(newEntityExpression, targetEntityRef.Alias,
                                                newNavigationPropertyRef.Names.First(),
                                                navPropChainKey + '.' + newNavigationPropertyRef.Names.First());
            }
        }

        /// <summary>
        /// Finds a generated join whose source has the given entity type full name (ordinal
        /// comparison) and the given alias.
        /// </summary>
        private JoinClause GetHostingJoin(EntityType targetEntity, string alias)
        {
            return additionalJoins.Find(expr => expr.Source.EntityRef.Entity.FullName.Equals(targetEntity.FullName, StringComparison.Ordinal)
                                                && expr.Source.EntityRef.Alias.Equals(alias));
        }

        /// <summary>
        /// Generates at most one direct LEFT join per target type and alias. The ON clause uses the
        /// mappings of whichever end is the Source end, with that end's entity as the primary side.
        /// </summary>
        private void HandleHostingRelationship(EntityRef srcEntityRef, EntityRef targetEntityRef, ExpanderTarget sourceEnd, ExpanderTarget targetEnd)
        {
            JoinClause join = GetHostingJoin(targetEntityRef.Entity, targetEntityRef.Alias);

            if (join == null)
            {
                var sourceEntity = new SourceExpression(
                    new EntityExpression(QualifiedName.ParseName(targetEntityRef.Entity.FullName)), 
                    targetEntityRef.Alias, entity: targetEntityRef);
                SwqlExpression on;
                // When the navigating end is the Source end, the navigating entity supplies the
                // primary keys and the target the foreign keys; otherwise the roles swap and the
                // target end's mappings are used.
                if (sourceEnd.EndType == EndType.Source)
                {
                    on = CreateHostingOnExpression(srcEntityRef, targetEntityRef, sourceEnd);
                }
                else
                {
                    on = CreateHostingOnExpression(targetEntityRef, srcEntityRef, targetEnd);
                }

                // No key mappings means no ON expression, which is rejected.
                if (on == null)
                {
                    throw new InvalidOperationException("The ON binary expression is null");
                }

                // A LEFT join keeps rows that have no related entity.
                join = new JoinClause(sourceEntity, JoinType.Left, on);
                additionalJoins.Add(join);
            }
        }

        /// <summary>
        /// Builds the ON condition by equating each foreign key on the foreign entity with its
        /// primary key on the primary entity. Missing property refs are created and registered
        /// along the way. For mappings K1 and K2 the result is (f.K1 = p.K1) AND (f.K2 = p.K2); an
        /// empty mapping list yields null.
        /// </summary>
        private SwqlExpression CreateHostingOnExpression(EntityRef primaryEntityRef, EntityRef foreignEntityRef, ExpanderTarget enumerationSource)
        {
            BinaryExpression onExpr = null;
            foreach (PrimaryKeyMappingElement keyMapping in enumerationSource.PrimaryKeyMappings)
            {
                QualifiedName foreignQualifiedName = new QualifiedName(foreignEntityRef.Alias, keyMapping.ForeignKeyName);
                PropertyRef fkRef;
                if (!foreignEntityRef.TryGetReferencedProperty(keyMapping.ForeignKey.Property, out fkRef))
                {
                    fkRef = new PropertyRef(foreignEntityRef, keyMapping.ForeignKey.Property, foreignQualifiedName.FullName);
                    fkRef.OutputName = fkRef.Alias = keyMapping.ForeignKey.Property.Name;
                    foreignEntityRef.PropertyRefs.Add(keyMapping.ForeignKey.Property.Name, fkRef);
                }

                var fkExp = new EntityExpression(foreignQualifiedName, null, default(TypeInformation), null, fkRef);
                QualifiedName pkQualifiedName = new QualifiedName(primaryEntityRef.Alias, keyMapping.PrimaryKeyName);
                PropertyRef pkRef;
                if (!primaryEntityRef.TryGetReferencedProperty(keyMapping.PrimaryKey.Property, out pkRef))
                {
                    // The primary key property is looked up first on the primary entity's own
                    // type, then on the relationship end's entity type.
                    Property pkProperty = primaryEntityRef.Entity.GetProperty(keyMapping.PrimaryKeyName, false);
                    pkProperty = pkProperty ?? enumerationSource.EntityType.GetProperty(keyMapping.PrimaryKeyName, true);
                    pkRef = new PropertyRef(primaryEntityRef, pkProperty, pkQualifiedName.FullName);
                    pkRef.OutputName = pkRef.Alias = keyMapping.PrimaryKeyName;
                    primaryEntityRef.PropertyRefs.Add(keyMapping.PrimaryKeyName, pkRef);
                }

                var pkExp = new EntityExpression(pkQualifiedName, null, default(TypeInformation), null, pkRef);

                BinaryExpression thisPropertyOnExpr = new BinaryExpression(ExpressionKind.Equal, fkExp, pkExp);
                if (onExpr == null)
                {
                    onExpr = thisPropertyOnExpr;
                }
                else
                {
                    onExpr = new BinaryExpression(ExpressionKind.And, onExpr, thisPropertyOnExpr);
                }
            }

            return onExpr;
        }

        /// <summary>
        /// Joins through the relationship entity in two LEFT joins: source to relationship entity
        /// on the source-end mappings, then relationship entity to target on the target-end
        /// mappings. Each join is generated only if a matching one is not already in
        /// additionalJoins.
        /// </summary>
        private void HandleReferencesRelationship(EntityRef srcEntityRef, EntityRef targetEntityRef, NavigationProperty navigationProperty, ExpanderTarget sourceEnd, ExpanderTarget targetEnd)
        {
            #region Source
            EntityRef relationEntityRef;
            // The relationship entity is registered as a source under its entity name, and an
            // existing source with that name is reused.
            if (!this.state.TryGetSource(navigationProperty.Relationship.Entity.Name, out relationEntityRef, true))
            {
                relationEntityRef = new EntityRef(navigationProperty.Relationship.Entity);
                this.state.AddSource(navigationProperty.Relationship.Entity.Name, relationEntityRef);
            }
            
            // Matches by entity full name only, so this expander generates one join per
            // relationship entity type, whatever the alias.
            JoinClause existingSrcRelJoin = additionalJoins.Find(expr => expr.Source.EntityRef.Entity.FullName.Equals(relationEntityRef.Entity.FullName, StringComparison.Ordinal));
            if (existingSrcRelJoin == null)
            {
                var relationshipSource = new SourceExpression(new EntityExpression(new QualifiedName(relationEntityRef.Entity.FullName)), relationEntityRef.Entity.Name, entity: relationEntityRef);
                BinaryExpression onExpr = null;
                // Each mapping adds relationship.ForeignKey = source.PrimaryKey, chained with AND.
                foreach (PrimaryKeyMappingElement propertyMapping in sourceEnd.PrimaryKeyMappings)
                {
                    QualifiedName rightQualifiedName = new QualifiedName(relationEntityRef.Alias, propertyMapping.ForeignKeyName);
                    PropertyRef referencedProperty;
                    if (!relationEntityRef.TryGetReferencedProperty(propertyMapping.ForeignKey.Property, out referencedProperty))
                    {
                        referencedProperty = new PropertyRef(relationEntityRef, propertyMapping.ForeignKey.Property, rightQualifiedName.FullName);
                        referencedProperty.OutputName = referencedProperty.Alias = propertyMapping.ForeignKeyName;
                        relationEntityRef.PropertyRefs.Add(propertyMapping.ForeignKeyName, referencedProperty);
                    }

                    var rightEntityExpression = new EntityExpression(rightQualifiedName, null, default(TypeInformation), null, referencedProperty);

                    QualifiedName leftQualifiedName = new QualifiedName(srcEntityRef.Alias, propertyMapping.PrimaryKeyName);
                    PropertyRef otherProperty;
                    if (!srcEntityRef.TryGetReferencedProperty(propertyMapping.PrimaryKey.Property, out otherProperty))
                    {
                        Property srcProperty = srcEntityRef.Entity.GetProperty(propertyMapping.PrimaryKeyName, true);
                        otherProperty = new PropertyRef(srcEntityRef, srcProperty, leftQualifiedName.FullName);
                        otherProperty.OutputName = otherProperty.Alias = propertyMapping.PrimaryKeyName;
                        srcEntityRef.PropertyRefs.Add(propertyMapping.PrimaryKeyName, otherProperty);
                    }

                    var leftEntityExpression = new EntityExpression(leftQualifiedName, null, default(TypeInformation), null, otherProperty);

                    BinaryExpression innerOnExpr = new BinaryExpression(ExpressionKind.Equal, rightEntityExpression, leftEntityExpression);
                    if (onExpr == null)
                    {
                        onExpr = innerOnExpr;
                    }
                    else
                    {
                        onExpr = new BinaryExpression(ExpressionKind.And, onExpr, innerOnExpr);
                    }
                }

                if (onExpr == null)
                {
                    throw new InvalidOperationException("The ON binary expression is null");
                }

                // Unlike the other generated joins, this one is also given the target entity's
                // identity.
                existingSrcRelJoin = new JoinClause(relationshipSource, JoinType.Left, onExpr, targetEntityRef.Entity.Identity);
                additionalJoins.Add(existingSrcRelJoin);
            }
            #endregion

            #region Target
            // The target join is matched by alias, so different aliases of the same target type
            // each get their own join.
            JoinClause existingTargetJoin = additionalJoins.Find(expr => expr.Source.EntityRef.Alias.Equals(targetEntityRef.Alias, StringComparison.Ordinal));
            if (existingTargetJoin == null)
            {
                var relationshipSource = new SourceExpression(new EntityExpression(new QualifiedName(targetEntityRef.Entity.FullName)), targetEntityRef.Alias, entity: targetEntityRef);
                BinaryExpression onExpr = null;
                // Each mapping adds target.PrimaryKey = relationship.ForeignKey, chained with AND.
                foreach (PrimaryKeyMappingElement propertyMapping in targetEnd.PrimaryKeyMappings)
                {
                    QualifiedName leftQualifiedName = new QualifiedName(targetEntityRef.Alias, propertyMapping.PrimaryKeyName);
                    PropertyRef referencedProperty;
                    if (!targetEntityRef.TryGetReferencedProperty(propertyMapping.PrimaryKey.Property, out referencedProperty))
                    {
                        referencedProperty = new PropertyRef(targetEntityRef,
                                                             targetEntityRef.Entity.GetProperty(propertyMapping.PrimaryKeyName, true),
                                                             leftQualifiedName.FullName);
                        referencedProperty.OutputName = referencedProperty.Alias = propertyMapping.PrimaryKeyName;
                        targetEntityRef.PropertyRefs.Add(propertyMapping.PrimaryKeyName, referencedProperty);
                    }

                    var leftEntityExpr = new EntityExpression(leftQualifiedName, null, default(TypeInformation), null, referencedProperty);

                    QualifiedName rightQualifiedName = new QualifiedName(relationEntityRef.Alias, propertyMapping.ForeignKeyName);
                    PropertyRef otherProperty;
                    if (!relationEntityRef.TryGetReferencedProperty(propertyMapping.ForeignKey.Property, out otherProperty))
                    {
                        otherProperty = new PropertyRef(relationEntityRef, propertyMapping.ForeignKey.Property, rightQualifiedName.FullName);
                        otherProperty.OutputName = otherProperty.Alias = propertyMapping.ForeignKeyName;
                        relationEntityRef.PropertyRefs.Add(propertyMapping.ForeignKeyName, otherProperty);
                    }
                    var rightEntityExpr = new EntityExpression(rightQualifiedName, null, default(TypeInformation), null, otherProperty);

                    BinaryExpression innerOnExpr = new BinaryExpression(ExpressionKind.Equal, leftEntityExpr, rightEntityExpr);
                    if (onExpr == null)
                    {
                        onExpr = innerOnExpr;
                    }
                    else
                    {
                        onExpr = new BinaryExpression(ExpressionKind.And, onExpr, innerOnExpr);
                    }

                }
                if (onExpr == null)
                {
                    throw new InvalidOperationException("Join ON expression is null");
                }

                existingTargetJoin = new JoinClause(relationshipSource, JoinType.Left, onExpr);
                additionalJoins.Add(existingTargetJoin);
            }
        }
        #endregion

        /// <summary>
        /// The end whose property name equals the navigation property's name is the navigating
        /// (source) end. The Source end is checked first, so it wins if both ends carry the name.
        /// entityRef is used only in the error message.
        /// </summary>
        private static void GetSourceAndTargetEnd(EntityRef entityRef, NavigationProperty navigationProperty, out RelationshipEnd sourceEnd, out RelationshipEnd targetEnd)
        {
            if (navigationProperty.Relationship.Source.PropertyName.Equals(navigationProperty.Name))
            {
                sourceEnd = navigationProperty.Relationship.Source;
                targetEnd = navigationProperty.Relationship.Target;
            }
            else if (navigationProperty.Relationship.Target.PropertyName.Equals(navigationProperty.Name))
            {
                sourceEnd = navigationProperty.Relationship.Target;
                targetEnd = navigationProperty.Relationship.Source;
            }
            else
            {
                throw new ParserException(string.Format("The navigation property '{0}' is not valid for entity '{1}'.", navigationProperty.Name, entityRef.FullName));
            }
        }

        #region helper class definitions
        /// <summary>
        /// entityRef is not used; the target is built from the relationship end alone.
        /// </summary>
        private ExpanderTarget GetExpanderTarget(EntityRef entityRef, RelationshipEnd relation)
        {
            return new ExpanderTarget
                   {
                       Relation = relation,
                       EntityType = relation.EntityType
                   };
        }

        /// <summary>
        /// Pairs a relationship end with its entity type; EndType and PrimaryKeyMappings are read
        /// straight from the end.
        /// </summary>
        private class ExpanderTarget
        {
            public RelationshipEnd Relation;
            public EntityType EntityType;

            public EndType EndType
            {
                get { return Relation.EndType; }
            }

            public ISchemaElementDictionary<PrimaryKeyMappingElement> PrimaryKeyMappings
            {
                get { return Relation.PrimaryKeyMappings; }
            }
        }
        #endregion
    }
}
