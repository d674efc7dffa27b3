/*
 * Translates a parsed SWQL select statement from conceptual entities and properties into storage
 * tables, columns and generated subqueries, driven by the schema's entity and relationship
 * mappings. Sources with one mapped partition become a table plus joins for its other fragments;
 * sources with several partitions, or relationships with several fragments, become UNION
 * subqueries under generated aliases. Property references are resolved through the same
 * case-insensitive alias maps, so a column and its table agree on one alias whichever is reached
 * first. Each nested select is handled by a new translator that shares the parent's alias map.
 * After the clauses are rebuilt, placeholder expressions into generated subqueries are rebound,
 * and at the root statement links into subquery columns are rewritten, with DateTime conversions
 * reduced along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Data.Entity.Mapping;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using ValteMex.Logging;
using ValueType = ValteMex.Data.SWQL.ValueType;
using QualifiedName = ValteMex.Data.SWQL.AST.QualifiedName;
using TypeHelper = ValteMex.Data.Utility.TypeHelper;
using JoinType = ValteMex.Data.SWQL.JoinType;
using MappingJoinType = ValteMex.Data.Entity.Mapping.JoinType;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// Pre-processor step that rewrites a statement by duplicating its tree; Process stores the
    /// state and visits the statement, and the per-statement fields below are filled during that
    /// single visit, so an instance serves one statement and its unions, with nested selects handed
    /// to fresh instances.
    /// </summary>
    internal class StorageTranslator : ParseTreeDuplicator, IPreProcessorStep
    {
        #region RelationshipsPatch

        /// <summary>
        /// Second pass over the finished root statement: every recorded link whose property ref
        /// points into a subquery is replaced by an expression bound to the storage of the property
        /// the link ultimately targets.
        /// </summary>
        private class SubqueryLinkFixer : ParseTreeDuplicator
        {
            /// <summary>
            /// Membership tests use EntityExpression's own equality, so only the exact link
            /// expressions collected during translation are rewritten; all other entity expressions
            /// pass through unchanged.
            /// </summary>
            private readonly ISet<EntityExpression> subqueryLinks;

            /// <summary>
            /// True only while an ORDER BY column is visited, where a select-clause column with the
            /// same alias outranks the subquery's column.
            /// </summary>
            private bool processingOrderByColumn;
            /// <summary>
            /// The innermost select being visited, needed to look up select-clause aliases for
            /// ORDER BY columns.
            /// </summary>
            private SelectStatement currentSelect;

            public SubqueryLinkFixer(IEnumerable<EntityExpression> subqueryLinks)
            {
                // Links whose property ref is not a SubQueryPropertyRef are dropped here, because
                // Visit casts every matched link to that type.
                this.subqueryLinks = new HashSet<EntityExpression>(subqueryLinks.Where(link => link.PropertyRef is SubQueryPropertyRef));
            }

            internal override SwqlExpression Visit(SelectStatement statement)
            {
                // Saving and restoring the current select lets nested selects see their own select
                // clause while the outer one is current again once they return.
                var previousSelect = this.currentSelect;
                this.currentSelect = statement;
                var result = base.Visit(statement);
                this.currentSelect = previousSelect;
                return result;
            }

            internal override SwqlExpression Visit(OrderByColumn orderByColumn)
            {
                try
                {
                    // The finally block clears the flag even when the visit throws, so a failing
                    // ORDER BY column cannot leave later expressions in ORDER BY mode.
                    this.processingOrderByColumn = true;
                    return base.Visit(orderByColumn);
                }
                finally
                {
                    this.processingOrderByColumn = false;
                }
            }

            /// <summary>
            /// The new member name keeps the link's own member only when it is an unqualified ORDER
            /// BY name that matches a select-clause alias; otherwise it takes the target's alias.
            /// For a chain of subquery refs, the alias comes from the first hop and the storage
            /// from the last: with link P1 targeting P2 (a subquery ref) targeting column C, the
            /// alias is P2.Alias and the storage is C.Storage.
            /// </summary>
            internal override SwqlExpression Visit(EntityExpression linkExpression)
            {
                if (this.subqueryLinks.Contains(linkExpression))
                {
                    var propertyRef = (SubQueryPropertyRef)linkExpression.PropertyRef;

                    // try to find columnexpression with the same alias
                    var alias = linkExpression.Member;
                    ColumnExpression ce;
                    if (propertyRef.TargetPropertyRef is SubQueryPropertyRef)
                    {
                        // The same alias precedence test is repeated in both branches; the out
                        // value is only used to decide whether a select-clause column exists.
                        if (!this.processingOrderByColumn || linkExpression.EntityDefined || !this.currentSelect.SelectClause.GetItemWithAlias(linkExpression.Member, out ce)) // columns from the select statement have precedence (if in order by column, otherwise column from subquery has precedence)
                        {
                            alias = propertyRef.TargetPropertyRef.Alias;
                        }
                        while (propertyRef.TargetPropertyRef is SubQueryPropertyRef subQueryPropertyRef) propertyRef = subQueryPropertyRef;
                    }
                    else
                    {
                        if (!this.processingOrderByColumn || linkExpression.EntityDefined || !this.currentSelect.SelectClause.GetItemWithAlias(linkExpression.Member, out ce)) // columns from the select statement have precedence (if in order by column, otherwise column from subquery has precedence)
                        {
                            // A single-level link takes the alias its target column was given in
                            // storage.
                            alias = propertyRef.TargetPropertyRef.Storage.Alias;
                        }
                    }

                    // The rebuilt expression keeps the link's qualifier, result type and
                    // processing state, and only the member name and storage property change.
                    linkExpression = new EntityExpression(linkExpression.QualifiedEntity, alias, linkExpression.ResultType, linkExpression.ProcessingState, propertyRef.TargetPropertyRef.Storage);
                }

                return linkExpression;
            }
        }

        /// <summary>
        /// Runs after the statement is rebuilt whenever a source was replaced by a generated
        /// subquery or table: each recorded placeholder is rebound to the matching column of that
        /// replacement, and the conceptual expressions that produced it get their Storage set to
        /// the same column.
        /// </summary>
        private class PatchEntityExpressionsRelatedToRelationships : ParseTreeDuplicator
        {
            /// <summary>
            /// Copied to a list at construction, so placeholders the translator records afterwards
            /// are not seen by this pass.
            /// </summary>
            private readonly List<EntityExpression> entityExpressionsToPatch;
            /// <summary>
            /// Maps the storage alias of each replaced source to the entity ref of its replacement;
            /// placeholders are looked up by their qualifier.
            /// </summary>
            private readonly Dictionary<string, EntityRef> replacedEntityExpression;
            /// <summary>
            /// Groups the original conceptual expressions by property name and placeholder
            /// qualifier, filled in HandlePropertyFromMultiplePartitions.
            /// </summary>
            private readonly Dictionary<ConceptualSourceToStorageMappingKey, LinkedList<EntityExpression>> conceptualExpressionsForEntityExpressionToPatch;
            private SelectStatement currentSelect;

            public PatchEntityExpressionsRelatedToRelationships(IEnumerable<EntityExpression> entityExpressionsToPatch, Dictionary<string, EntityRef> replacedEntityExpression, Dictionary<ConceptualSourceToStorageMappingKey, LinkedList<EntityExpression>> conceptualExpressionsForEntityExpressionToPatch)
            {
                this.entityExpressionsToPatch = entityExpressionsToPatch.ToList();
                this.replacedEntityExpression = replacedEntityExpression;
                this.conceptualExpressionsForEntityExpressionToPatch = conceptualExpressionsForEntityExpressionToPatch;
            }

            internal override SwqlExpression Visit(EntityExpression expressionToFix)
            {
                if (this.entityExpressionsToPatch.Contains(expressionToFix))
                {
                    var conceptualEntitiyExpression = expressionToFix;
                    // An unqualified placeholder whose member matches a select-clause alias is
                    // resolved through that column; if the column holds anything other than an
                    // entity expression, the placeholder is returned unchanged.
                    if (!conceptualEntitiyExpression.EntityDefined && this.currentSelect.SelectClause.GetItemWithAlias(conceptualEntitiyExpression.Member, out var columnExpr))
                    {
                        if (columnExpr.Expression.ExpressionKind != ExpressionKind.Entity) return expressionToFix;
                        conceptualEntitiyExpression = (EntityExpression)columnExpr.Expression;
                    }

                    // The dictionary indexer throws when the qualifier does not name a replaced
                    // source, so every placeholder must point at an alias registered in
                    // replacedEntityExpression.
                    var sourceEntityRef = this.replacedEntityExpression[conceptualEntitiyExpression.QualifiedEntity.FullName];
                    if (conceptualEntitiyExpression.ProcessingState.ConceptualAlias == null) {
                        throw new System.InvalidOperationException($"Missing conceptual alias for expression {conceptualEntitiyExpression}");
                    }
                    var conceptualProperty = conceptualEntitiyExpression.ProcessingState.ConceptualAlias;
                    // The storage column is searched in three places in order: the replacement's
                    // column refs, then its property refs, then the select list of a subquery
                    // source with the same alias; failing all three raises
                    // InvalidOperationException.
                    if (!sourceEntityRef.TryGetColumnRef(conceptualProperty, out var storageProperty) && !sourceEntityRef.PropertyRefs.TryGetValue(conceptualProperty, out storageProperty))
                    {
                        storageProperty = this.CheckSubQuery(conceptualEntitiyExpression);
                        if (storageProperty == null) throw new System.InvalidOperationException($"Cannot find column reference for alias {conceptualProperty}");
                    }
                    ProcessingState newPs = null;
                    if (conceptualEntitiyExpression.ProcessingState.StorageAlias != null) {
                        newPs = expressionToFix.ProcessingState.SetStorageAlias(conceptualEntitiyExpression.ProcessingState.StorageAlias);
                    }
                    expressionToFix = new EntityExpression(expressionToFix, newPs, storageProperty);
                    if (expressionToFix.ProcessingState.StorageAlias != null) {
                        expressionToFix.PropertyRef.Alias = expressionToFix.ProcessingState.StorageAlias;
                    }
                    // This key must match the one written in HandlePropertyFromMultiplePartitions
                    // (property name, partitioned alias); the indexer throws if no conceptual
                    // expression was recorded under it.
                    var key = new ConceptualSourceToStorageMappingKey(conceptualEntitiyExpression.PropertyRef.Property.Name,
                        conceptualEntitiyExpression.QualifiedEntity.FullName);
                    foreach (var item in this.conceptualExpressionsForEntityExpressionToPatch[key])
                    {
                        // Sharing one storage ref between the placeholder and the original
                        // conceptual expressions lets the post-condition check find storage on all
                        // of them.
                        item.PropertyRef.Storage = storageProperty;
                    }
                }

                return expressionToFix;
            }

            /// <summary>
            /// Returns null when the source under that alias is not a subquery or has no select
            /// item named by the member, so the caller can raise its own error.
            /// </summary>
            private PropertyRef CheckSubQuery(EntityExpression expressionToFix)
            {
                var fromExpression = this.currentSelect.FromClause.GetSourceForAlias(expressionToFix.QualifiedEntity.FullName);
                var subQuery = fromExpression.Expression as SelectStatement;
                if (subQuery == null) return null;
                if (!subQuery.SelectClause.GetItemWithAlias(expressionToFix.Member, out var expr)) return null;
                return expr.PropertyRef;
            }

            internal override SwqlExpression Visit(SelectStatement statement)
            {
                var previousSelect = this.currentSelect;
                this.currentSelect = statement;
                var result = base.Visit(statement);
                this.currentSelect = previousSelect;
                return result;
            }
        }
        #endregion

        /// <summary>
        /// Result of mapping one partition: the first kept fragment becomes the source, and every
        /// further fragment becomes a join back to that first fragment on key columns.
        /// </summary>
        private class MappedPartition
        {
            public SourceExpression FirstFragmentSource { get; private set; }
            public List<JoinClause> OtherFragmentJoins { get; private set; }
            public EntityRef ConceptualEntityRef { get; private set; }

            public MappedPartition(SourceExpression firstFragmentSource, EntityRef conceptualEntityRef)
            {
                FirstFragmentSource = firstFragmentSource;
                ConceptualEntityRef = conceptualEntityRef;
                OtherFragmentJoins = new List<JoinClause>();
            }
        }

        /// <summary>
        /// One relationship mapping fragment as prepared by HandleRelationship: its table source
        /// under a fragment alias, column refs for properties the fragment maps, and computed refs
        /// for the rest that have an expression or default value.
        /// </summary>
        private class MappedFragment
        {
            internal IMappingFragment Fragment { get; }
            internal SourceExpression SourceExpression { get; set; }
            internal string Alias { get; private set; }
            internal EntityRef ConceptualEntityRef { get; set; }
            internal readonly List<PropertyRef> ColumnRefs = new List<PropertyRef>();
            internal List<PropertyRef> ComputedRefs = new List<PropertyRef>();

            internal MappedFragment(IMappingFragment fragment, string alias)
            {
                Fragment = fragment;
                Alias = alias;
            }
        }

        /// <summary>
        /// Case-insensitive pair key used by the alias maps; the second part is a storage name or a
        /// marker such as "&lt;subquery&gt;", so one conceptual source can own several storage
        /// aliases.
        /// </summary>
        private class ConceptualSourceToStorageMappingKey
        {
            public string SourceName { get; private set; }
            public string StorageName { get; private set; }

            public ConceptualSourceToStorageMappingKey(string sourceName, string storageName)
            {
                SourceName = sourceName;
                StorageName = storageName;
            }

            public override bool Equals(object obj)
            {
                // Equality ignores case on both parts, so ("Orders", "T1") equals ("ORDERS",
                // "t1"), which keeps alias lookups stable when query text and schema names differ
                // in case.
                if (ReferenceEquals(obj, this)) return true;
                var key = obj as ConceptualSourceToStorageMappingKey;
                if (key == null) return false;

                return string.Equals(SourceName, key.SourceName, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(StorageName, key.StorageName, StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Multiplication binds tighter than XOR, so the hash is (h(SourceName) * 31) ^
            /// h(StorageName); it ignores case like Equals, which keeps the two consistent. Both
            /// names must be non-null, since StringComparer.OrdinalIgnoreCase.GetHashCode throws on
            /// null.
            /// </summary>
            public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(SourceName) * 31 ^ StringComparer.OrdinalIgnoreCase.GetHashCode(StorageName);

        }

        private static readonly Log log = new Log();
        /// <summary>
        /// Only plain comparisons qualify for moving a time-zone conversion to the other side; AND,
        /// OR and other operators are left as they are.
        /// </summary>
        private static readonly ExpressionKind[] optimizeDateTimeAllowedExprKinds = { ExpressionKind.Equal, ExpressionKind.GreaterThan, ExpressionKind.GreaterThanEqual, ExpressionKind.LessThan, ExpressionKind.LessThanEqual, ExpressionKind.NotEqual };
        /// <summary>
        /// Each function maps to its inverse, so ToUtc(p) compared with x can become p compared
        /// with ToLocal(x), and the reverse.
        /// </summary>
        private static readonly Dictionary<string, string> optimizeDateTimeInvertibleFunctions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "ToUtc", "ToLocal" }, { "ToLocal", "ToUtc" } };

        /// <summary>
        /// Supplies storage and column alias generation, storage references, subquery states and
        /// participating providers; set by Process before any visit.
        /// </summary>
        private PreProcessorState state;
        private readonly ISchema schema;
        private readonly IDataProviderCatalog catalog;
        private readonly System.TimeZoneInfo localTimeZone;

        /// <summary>
        /// Joins for extra fragments produced while translating a source; the FromClause visit
        /// drains the list after each explicit join and puts what remains from the plain sources at
        /// the head of the join list.
        /// </summary>
        private readonly List<JoinClause> additionalJoins = new List<JoinClause>();
        /// <summary>
        /// True while this instance translates its own statement; any further select met during
        /// that time is a nested one and goes to a new translator.
        /// </summary>
        private bool processingSelect;
        private SelectStatement currentSelect;
        /// <summary>
        /// Created on first use; it receives the translated unions and becomes the union list of
        /// the rebuilt statement.
        /// </summary>
        private List<UnionClause> additionalUnions;
        /// <summary>
        /// Maps (conceptual source alias, storage name or marker) to the storage alias already
        /// issued, so every reference to the same source and fragment uses one alias.
        /// </summary>
        private readonly Dictionary<ConceptualSourceToStorageMappingKey, string> storageEntityAliasMap = new Dictionary<ConceptualSourceToStorageMappingKey, string>();
        /// <summary>
        /// The parent translator's storageEntityAliasMap, null for the root translator; aliases
        /// created here for derived sources are added to it.
        /// </summary>
        private readonly Dictionary<ConceptualSourceToStorageMappingKey, string> outerStorageEntityAliasMap;
        /// <summary>
        /// Gives each original column alias one generated column alias, reused if the same alias is
        /// asked for again.
        /// </summary>
        private readonly Dictionary<string, string> columnAliasMap = new Dictionary<string, string>();
        /// <summary>
        /// Expressions that refer to subquery columns; nested translators append theirs, and the
        /// root rewrites all of them with SubqueryLinkFixer.
        /// </summary>
        private readonly List<EntityExpression> subqueryLinks = new List<EntityExpression>();
        /// <summary>
        /// Placeholder expressions qualified by a generated alias whose storage column is known
        /// only after the replacement subquery exists; rebound by the patch pass.
        /// </summary>
        private readonly List<EntityExpression> entityExpressionsToPatch = new List<EntityExpression>();
        private readonly Dictionary<ConceptualSourceToStorageMappingKey, LinkedList<EntityExpression>> conceptualExpressionsForEntityExpressionToPatch = new Dictionary<ConceptualSourceToStorageMappingKey, LinkedList<EntityExpression>>();
        /// <summary>
        /// Non-empty only when a source was replaced by a union subquery or a selected relationship
        /// table, which is the condition for running the patch pass.
        /// </summary>
        private readonly Dictionary<string, EntityRef> replacedEntityExpression = new Dictionary<string, EntityRef>();

        /// <summary>
        /// Type-condition filters from mapping fragments without a join, ANDed together; they end
        /// up in the WHERE clause, or in the ON clause when they come from a join's source.
        /// </summary>
        private BinaryExpression additionalFilterExpressions;
        /// <summary>
        /// Translated select columns keyed by their original alias, case-insensitively, and read by
        /// the ORDER BY visitor; Dictionary.Add throws if two select columns share an alias.
        /// </summary>
        private readonly Dictionary<string, ColumnExpression> processedColumns = new Dictionary<string, ColumnExpression>(StringComparer.OrdinalIgnoreCase); // source => destination

        /// <summary>
        /// Tag and clause of the join being visited, used by HandleRelationship to pick a fragment
        /// and by HandleEntityPartition to choose the join type; both are cleared when the join
        /// visit ends.
        /// </summary>
        private string currentRelationshipJoinTag = null;
        private JoinClause currentJoin = null;

        /// <summary>
        /// Schema, catalog and local time zone must be non-null; the time zone is used to reformat
        /// string constants compared with local-time properties and to choose the ToUtc variant for
        /// transforms.
        /// </summary>
        public StorageTranslator(ISchema schema, IDataProviderCatalog catalog, System.TimeZoneInfo localTimeZone)
        {
            ArgumentCheck.NotNull(schema, nameof(schema));
            ArgumentCheck.NotNull(catalog, nameof(catalog));
            ArgumentCheck.NotNull(localTimeZone, nameof(localTimeZone));

            this.schema = schema;
            this.catalog = catalog;
            this.localTimeZone = localTimeZone;
        }

        /// <summary>
        /// Used for nested selects, where the parent's alias map is passed by reference, so aliases
        /// this instance adds to the outer map are visible to the parent.
        /// </summary>
        private StorageTranslator(ISchema schema, IDataProviderCatalog catalog, System.TimeZoneInfo localTimeZone, Dictionary<ConceptualSourceToStorageMappingKey, string> outerStorageEntityAliasMap)
            : this(schema, catalog, localTimeZone)
        {
            this.outerStorageEntityAliasMap = outerStorageEntityAliasMap;
        }


        public void CheckPreConditions(SelectStatement processedStatement)
        {
        }

        /// <summary>
        /// The state must be the one prepared for this statement; nested selects read their own
        /// states from state.SubQueries by tag.
        /// </summary>
        public SelectStatement Process(SelectStatement statement, PreProcessorState state)
        {
            ArgumentCheck.NotNull(statement, nameof(statement));
            ArgumentCheck.NotNull(state, nameof(state));

            this.state = state;
            return statement.Accept(this) as SelectStatement;
        }

        public void CheckPostConditions(SelectStatement processedStatement)
        {
            // Translation must leave every entity expression with a storage property ref and every
            // property ref with an output name, which the placeholder patching and Storage
            // assignments above exist to ensure.
            processedStatement.Accept(new PrePostConditions.AllEntityExpressionsHaveStoragePropertyRefs());
            processedStatement.Accept(new PrePostConditions.AllPropertyRefsHaveOutputNames());
        }

        internal override SwqlExpression Visit(SelectStatement statement)
        {
            // A select met while this instance is already translating is a nested select: it is
            // translated by a new instance with its own sub-state and the parent's alias map, and
            // its subquery links are taken over so the root can rewrite them.
            if (this.processingSelect)
            {
                var subQueryState = this.state.SubQueries[statement.Tag];
                var translator = new StorageTranslator(this.schema, this.catalog, this.localTimeZone, this.storageEntityAliasMap);
                var previousSelect = this.currentSelect;
                var select = translator.Process(statement, subQueryState);
                this.currentSelect = previousSelect;
                this.subqueryLinks.AddRange(translator.subqueryLinks);

                return select;
            }
            // The select clause is translated first so processedColumns is ready for ORDER BY; the
            // FROM clause is translated last, after columns, filters and unions have claimed
            // aliases through the shared maps, and before the type-condition filters it produces
            // are merged into WHERE.
            this.processingSelect = true;
            this.currentSelect = statement;
            var selectClause = statement.SelectClause.Accept(this) as SelectClause;
            var whereClause = statement.WhereClause == null ? null : statement.WhereClause.Accept(this) as WhereClause;
            var groupByClause = statement.GroupBy == null ? null : statement.GroupBy.Accept(this) as GroupByClause;
            var orderByClause = statement.OrderBy == null ? null : statement.OrderBy.Accept(this) as OrderByClause;
            var returnClause = statement.Return == null ? null : statement.Return.Accept(this) as ReturnClause;

            // Each union is visited by this same instance and added to the shared additionalUnions
            // list, which becomes the union list of the rebuilt statement.
            if (statement.Unions != null)
            {
                if (this.additionalUnions == null) this.additionalUnions = new List<UnionClause>();
                foreach (var union in statement.Unions)
                {
                    this.additionalUnions.Add(union.Accept(this) as UnionClause);
                }
            }

            // Mapping the sources here fills additionalJoins, additionalFilterExpressions and
            // replacedEntityExpression, which the steps below depend on.
            var fromClause = statement.FromClause.Accept(this) as FromClause;

            // if there are additional filter expressions don't forget to combine then with the existing filter expressions
            if (this.additionalFilterExpressions != null)
            {
                // A statement with no where clause, or an empty one, takes the type-condition
                // filters as its whole where clause.
                if (whereClause == null || whereClause.Expression == null)
                {
                    whereClause = new WhereClause(this.additionalFilterExpressions);
                }
                else
                {
                    // For example, WHERE x = 1 with a fragment condition c = 'T' becomes (x = 1)
                    // AND (c = 'T').
                    whereClause = new WhereClause(new BinaryExpression(ExpressionKind.And, whereClause.Expression, this.additionalFilterExpressions, negate: false));
                }
            }

            List<WithClause> with = null;
            if (statement.Withs != null)
            {
                with = new List<WithClause>();
                foreach (var expression in statement.Withs)
                {
                    with.Add(expression.Accept(this) as WithClause);
                }
            }

            // The original tag is kept so the rebuilt statement still matches its entry in the
            // pre-processor state.
            var newStatement = new SelectStatement(selectClause, fromClause, whereClause, groupByClause, orderByClause, this.additionalUnions, with, returnClause, statement.Tag);
            // The patch pass runs over the whole rebuilt statement, since placeholders may sit in
            // any clause, and only after the FROM clause has registered the replacement sources.
            if (this.replacedEntityExpression.Count > 0)
            {
                newStatement = newStatement.Accept(new PatchEntityExpressionsRelatedToRelationships(this.entityExpressionsToPatch, this.replacedEntityExpression, this.conceptualExpressionsForEntityExpressionToPatch)) as SelectStatement;
            }
            // Only the root translator rewrites subquery links, once, after all nested translators
            // have handed theirs up.
            if (this.state.OuterQuery == null) // root statement
            {
                newStatement = newStatement.Accept(new SubqueryLinkFixer(this.subqueryLinks)) as SelectStatement;
            }
            // Cleared so a later statement given to this instance is treated as a top-level select
            // again.
            this.processingSelect = false;
            return newStatement;
        }

        /// <summary>
        /// Sort key used when an ORDER BY column cannot be mapped: the entity's first key property,
        /// or its first property when it has no keys, qualified by the source alias and translated
        /// like any other property.
        /// </summary>
        private SwqlExpression GetKey(EntityRef source)
        {
            var key = source.Entity.GetAllKeys().FirstOrDefault();
            Property actualKey;
            if (key != null)
            {
                actualKey = key.Property;
            }
            else
            {
                actualKey = source.Entity.Properties[0];
            }

            var expr = new EntityExpression(
                qualifiedName: new QualifiedName(source.Alias, actualKey.Name),
                state: null,
                propertyRef: new PropertyRef(source, actualKey, actualKey.FullName) { OutputName = actualKey.Name },
                navigationPropertyRef: null);
            return this.HandleProperty(expr);
        }

        /// <summary>
        /// Each explicit join is followed by the fragment joins its own source produced, and the
        /// list is cleared before the next join. Joins produced while translating the plain sources
        /// are still in additionalJoins after the loop and are placed ahead of all explicit joins.
        /// </summary>
        internal override SwqlExpression Visit(FromClause from)
        {
            var newJoins = new List<JoinClause>();
            foreach (var item in from.Joins)
            {
                newJoins.Add(item.Accept(this) as JoinClause);

                // there might be additional joins, insert them before the current join
                newJoins.AddRange(additionalJoins);
                this.additionalJoins.Clear();
            }

            var newSources = new List<SourceExpression>();
            foreach (var item in from.Sources)
            {
                var source = item.Accept(this) as SourceExpression;
                // A source that does not translate to a SourceExpression is left out of the FROM
                // clause.
                if (source != null) newSources.Add(source);
            }

            var joins = this.additionalJoins.Concat(newJoins);
            return new FromClause(newSources, joins);
        }

        internal override SwqlExpression Visit(JoinClause joinClause)
        {
            // set the relationship tag so we know what to filter for, etc..
            this.currentRelationshipJoinTag = joinClause.Tag;
            // The try block ensures both markers are cleared however the visit ends, so sources
            // outside any join are never treated as join sources.
            this.currentJoin = joinClause;
            try
            {
                // The ON fragment is translated before the source, so its property references
                // claim fragment aliases first and the source's tables reuse them.
                var newOn = joinClause.OnFragment.Accept(this);

                // save the old addition filter expressions, it may already be process (ie: if there's a second relationshiplike this one)
                var oldAdditionalFilterExpression = this.additionalFilterExpressions;
                // Filters are reset so that only the type conditions of this join's source are
                // collected; the outer ones are put back afterwards and still go to the WHERE
                // clause.
                this.additionalFilterExpressions = null;

                var newSource = joinClause.Source.Accept(this) as SourceExpression;
                if (this.additionalFilterExpressions != null)
                {
                    if (newOn == null)
                    {
                        newOn = this.additionalFilterExpressions;
                    }
                    else
                    {
                        // For example, ON a.k = b.k with a source condition b.t = 'X' becomes (a.k
                        // = b.k) AND (b.t = 'X'), keeping the type filter inside the join, so an
                        // outer join still returns unmatched rows.
                        newOn = new BinaryExpression(ExpressionKind.And, newOn, this.additionalFilterExpressions, false);
                    }
                }

                this.additionalFilterExpressions = oldAdditionalFilterExpression;
                return new JoinClause(newSource, joinClause.Type, newOn, joinClause.Tag);
            }
            finally
            {
                this.currentRelationshipJoinTag = null;
                this.currentJoin = null;
            }
        }

        internal override SwqlExpression Visit(SourceExpression source)
        {
            // Entity sources are mapped to storage; any other source, such as a subquery, is
            // duplicated (nested selects go to their own translator) and renamed to this source's
            // subquery storage alias.
            if (source.Expression.ExpressionKind == ExpressionKind.Entity)
            {
                return this.HandleTable(source);
            }

            var subquery = base.Visit(source) as SourceExpression;
            return new SourceExpression(subquery.Expression, this.GetSubqueryStorageAlias(source.Alias), subquery.Arguments, true, null);
        }

        /// <summary>
        /// The column keeps its original alias only as a key: the output uses a generated column
        /// alias, and the original column's property ref gets its Storage set in every branch
        /// except a plain entity result.
        /// </summary>
        internal override SwqlExpression Visit(ColumnExpression column)
        {
            var alias = this.GetColumnAlias(column.Alias);
            var expression = column.Expression.Accept(this);
            ColumnExpression processedColumn;
            // An entity that translated into a function call is a computed property: the call must
            // have exactly one entity argument, otherwise ParserException, and a
            // ComputedPropertyRef named by the column alias becomes the column's storage.
            if (column.Expression.ExpressionKind == ExpressionKind.Entity && expression.ExpressionKind == ExpressionKind.FunctionCall)
            {
                //Assuming this is the computed property injection
                var functionCall = (FunctionCallExpression)expression;
                if (functionCall.Parameters.Count > 1)
                {
                    throw new ParserException($"Injected function {functionCall.FunctionName} expression has more than one argument.");
                }

                if (functionCall.Parameters[0].ExpressionKind != ExpressionKind.Entity)
                {
                    throw new ParserException($"Injected function {functionCall.FunctionName} should have a parameter EntityExpression");
                }

                var propRef = ((EntityExpression)functionCall.Parameters[0]).PropertyRef;
                var storagePropertyRef = new ComputedPropertyRef(alias)
                {
                    Parent = propRef.Parent,
                    ConceptualPropertyType = propRef.ConceptualPropertyType
                };

                processedColumn = new ColumnExpression(expression, alias, storagePropertyRef, column.XmlPath, column.Expression.ResultType, column.ProcessingState);
                propRef.Alias = alias;
                column.PropertyRef.Storage = processedColumn.PropertyRef;
            }
            else if (column.Expression.ExpressionKind == ExpressionKind.FunctionCall && expression.ExpressionKind == ExpressionKind.Entity)
            {
                var fce = expression as EntityExpression;
                var propRef = fce.PropertyRef;
                if (propRef.Kind != PropertyRefKind.SubQuery)
                {
                    propRef = new StoragePropertyRefWrapper(fce.PropertyRef, alias);
                }
                processedColumn = new ColumnExpression(expression, alias, propRef, column.XmlPath, column.Expression.ResultType, column.ProcessingState);
                processedColumn.PropertyRef.Alias = alias;
                column.PropertyRef.Storage = processedColumn.PropertyRef;
            }
            else if (expression.ExpressionKind == ExpressionKind.Select && column.PropertyRef.Kind == PropertyRefKind.ComputedExpression)
            {
                var propertyRef = new ComputedPropertyRef(((ComputedPropertyRef)column.PropertyRef).Alias,
                        ((SelectStatement)expression).SelectClause.Columns[0].PropertyRef.Property);
                propertyRef.ConceptualPropertyType = column.PropertyRef.ConceptualPropertyType;
                propertyRef.OutputName = column.PropertyRef.OutputName;
                propertyRef.Parent = column.PropertyRef.Parent;
                processedColumn = new ColumnExpression(expression, alias, new StoragePropertyRefWrapper(propertyRef, alias), column.XmlPath, column.ResultType, column.ProcessingState);
                column.PropertyRef.Storage = processedColumn.PropertyRef;
            }
            else if (expression.ExpressionKind != ExpressionKind.Entity)
            {
                var propertyRef = new StoragePropertyRefWrapper(column.PropertyRef, alias);
                processedColumn = new ColumnExpression(expression, alias, propertyRef, column.XmlPath, column.ResultType, column.ProcessingState);
                column.PropertyRef.Storage = processedColumn.PropertyRef;
            }
            else
            {
                processedColumn = new ColumnExpression(expression, alias, null, column.XmlPath, column.Expression.ResultType, column.ProcessingState);
            }

            // A placeholder column is recorded again with its storage alias set to the column
            // alias, so the patch pass can rebind it and give the output column that alias; the
            // original placeholder stays in the list too.
            if (processedColumn.Expression.ExpressionKind == ExpressionKind.Entity
                && this.entityExpressionsToPatch.Contains(processedColumn.Expression as EntityExpression))
            {
                var expressionToFix = new EntityExpression((EntityExpression)processedColumn.Expression,
                    processedColumn.Expression.ProcessingState.SetStorageAlias(alias),
                    null, null);
                this.entityExpressionsToPatch.Add(expressionToFix);
                processedColumn = new ColumnExpression(expressionToFix, processedColumn.Alias, null,
                    processedColumn.XmlPath, processedColumn.ResultType, null);
            }
            else
            {
                processedColumn.PropertyRef.Alias = alias;
            }

            // Keyed by the original alias so ORDER BY names written against the query's column
            // names can find the translated column.
            this.processedColumns.Add(column.Alias, processedColumn);
            return processedColumn;
        }

        /// <summary>
        /// An argument that became a NULL constant means the property has no storage; COUNT over it
        /// is folded to the integer 0 and every other aggregate to NULL.
        /// </summary>
        internal override SwqlExpression Visit(AggregateExpression aggregateExpression)
        {
            var args = aggregateExpression.Arguments.Accept(this);
            if (args is ConstantExpression ce && ce.Type == ValueType.NULL)
            {
                if (!"COUNT".Equals(aggregateExpression.FunctionName, StringComparison.OrdinalIgnoreCase))
                {
                    return ce;
                }
                return ConstantExpression.Make(ValueType.Int, "0", TypeInformation.Int32);
            }

            // The same instance is returned when the argument did not change, avoiding a needless
            // copy.
            if (ReferenceEquals(aggregateExpression.Arguments, args)) return aggregateExpression;
            return new AggregateExpression(aggregateExpression.FunctionName, args, aggregateExpression.IsDistinct, aggregateExpression.ResultType);
        }

        internal override SwqlExpression Visit(EntityExpression entityExpression)
        {
            return this.HandleProperty(entityExpression);
        }

        /// <summary>
        /// Parameters are translated first, so reductions see storage expressions; the result may
        /// no longer be a function call, e.g. when a parameter itself reduced away.
        /// </summary>
        internal override SwqlExpression Visit(FunctionCallExpression function)
        {
            var newFunction = base.Visit(function);
            if (newFunction.ExpressionKind != ExpressionKind.FunctionCall)
                return newFunction;

            var fce = (FunctionCallExpression)newFunction;
            SwqlExpression reducedExpression;
            // A successful reduction is returned as is, with no further ChangeTimeZone handling on
            // it.
            if (TryReduceDateTimePropertyConversion(fce, out reducedExpression))
            {
                return reducedExpression;
            }

            if (fce.Parameters.Count != 1)
                return fce;

            var swqlExpression = fce.Parameters[0];

            //convert input to UTC if the expression is ChangeTimeZone(<DateTimeEntity>)
            if ("ChangeTimeZone".Equals(fce.FunctionName, StringComparison.OrdinalIgnoreCase)
                && swqlExpression.ExpressionKind == ExpressionKind.Entity)
            {
                var input = (EntityExpression)swqlExpression;

                //expression is UTC wrt propertyref, no transformations
                if (input.PropertyRef.Property.IsUtc)
                    return newFunction;

                //convert to UTC
                var utcFunction = new FunctionCallExpression("ToUtc",
                    new[] { input }, TypeInformation.DateTime);

                //wrap the function call, lift the type
                return new FunctionCallExpression("ChangeTimeZone", new[] { utcFunction }, newFunction.ResultType);
            }

            return newFunction;
        }

        /// <summary>
        /// Reduces expressions that convert a DateTime into another DateTime in SWQL, at compile time. We may throw out machine-generated SWQL if we're
        /// able to tell the expression is useless.
        /// </summary>
        /// <param name="functionCall">The function call expression to reduce.</param>
        /// <param name="swqlExpression">The reduced expression.</param>
        /// <returns>True if the expression was reduced, or false if it cannot be reduced or there is nothing to reduce.</returns>
        private static bool TryReduceDateTimePropertyConversion(FunctionCallExpression functionCall, out SwqlExpression swqlExpression)
        {
            // Because calls are visited bottom-up, nested chains shrink one level per visit:
            // ToUtc(ToUtc(ToUtc(x))) becomes ToUtc(ToUtc(x)) at the inner call, then ToUtc(x) at
            // the outer one.
            swqlExpression = functionCall; // unless we detect otherwise, identity transformation of the function call

            if (functionCall.Parameters.Count != 1) return false;
            bool isConvertingToUtc, convertsServerLocal;
            if (!TryDecodeDateTimeConversionFunc(functionCall, out isConvertingToUtc, out convertsServerLocal))
                return false;

            var argExpression = functionCall.Parameters[0];
            if (argExpression.ExpressionKind == ExpressionKind.Entity)
            {
                // May reduce to entity or function arg expression if the expression of DateTime return type is either unnecessary or triply nested
                var entityExpressionArg = (EntityExpression)argExpression;
                SubQueryPropertyRef subQueryPropRef = entityExpressionArg.PropertyRef as SubQueryPropertyRef;
                // Returning true with the call itself keeps the conversion and also stops the
                // caller's ChangeTimeZone handling for this expression.
                if (subQueryPropRef != null && subQueryPropRef.TargetPropertyRef.Kind == PropertyRefKind.ComputedExpression)
                {
                    // We're a subquery propref that points to outer query that has an alias
                    // There's no way to know statically what the type of the outer query is, so
                    // assume whatever our conversion type is and leave alone.
                    swqlExpression = functionCall;
                    return true;
                }
                // below returns are assuming that DateTimeKind is the only "field" we care about needing to convert in SWQL
                if (entityExpressionArg.PropertyRef.Property != null)
                {
                    // The conversion is dropped when it changes nothing: ToUtc or
                    // ToUtcFromServerLocal on a UTC property, or ToServerLocalFromUtc on a local
                    // property; ToLocal on a local property is kept because it does not use
                    // server-local mode.
                    if ((entityExpressionArg.PropertyRef.Property.IsUtc && isConvertingToUtc)
                        || (!entityExpressionArg.PropertyRef.Property.IsUtc && !isConvertingToUtc && convertsServerLocal))
                    {
                        swqlExpression = entityExpressionArg;
                        return true;
                    }
                }
            }
            else if (argExpression.ExpressionKind == ExpressionKind.FunctionCall)
            {
                var argFunctionCall = (FunctionCallExpression)argExpression;
                // Names are compared ignoring case, so ToUtc(TOUTC(x)) reduces to the inner call.
                if (argFunctionCall.FunctionName.Equals(functionCall.FunctionName, StringComparison.OrdinalIgnoreCase))
                {
                    // repeated (at least double) invocations of the same conversion function
                    swqlExpression = argFunctionCall;
                    return true;
                }

                // When server local conversion (mode), the triple nest (but can't commute because SWQL constants may be ambiguous) convert-then-unconvert should get reduced toward its last convert-to-X to
                // its inner DateTime expression
                // ...When non-server local conversion
                bool argIsConvertingToUtc, argIsConvertingFromServerLocal;
                if (!TryDecodeDateTimeConversionFunc(argFunctionCall, out argIsConvertingToUtc, out argIsConvertingFromServerLocal))
                    return false;

                // Two conversions toward UTC keep only the inner one, e.g.
                // ToUtc(ToUtcFromServerLocal(x)) becomes ToUtcFromServerLocal(x).
                if (isConvertingToUtc && argIsConvertingToUtc)
                {
                    swqlExpression = argFunctionCall;
                    return true;
                }
                else if (argIsConvertingFromServerLocal == convertsServerLocal && argIsConvertingToUtc != isConvertingToUtc)
                {
                    var argInner = argFunctionCall.Parameters[0];
                    if (argInner.ExpressionKind == ExpressionKind.Entity)
                    {
                        var entityInner = (EntityExpression)argInner;
                        if (entityInner.PropertyRef.Property.IsUtc == isConvertingToUtc)
                        {
                            swqlExpression = entityInner;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Recognises the four conversion names, ignoring case, and reports direction and mode; any
        /// other name returns false with both outs false.
        /// </summary>
        private static bool TryDecodeDateTimeConversionFunc(FunctionCallExpression functionCall, out bool isConvertingToUtc, out bool convertsServerLocal)
        {
            var funcName = functionCall.FunctionName;
            if ("ToUtc".Equals(funcName, StringComparison.OrdinalIgnoreCase))
            {
                isConvertingToUtc = true;
                convertsServerLocal = false;
            }
            else if ("ToUtcFromServerLocal".Equals(funcName, StringComparison.OrdinalIgnoreCase))
            {
                isConvertingToUtc = true;
                convertsServerLocal = true;
            }
            else if ("ToLocal".Equals(funcName, StringComparison.OrdinalIgnoreCase))
            {
                isConvertingToUtc = false;
                convertsServerLocal = false;
            }
            else if ("ToServerLocalFromUtc".Equals(funcName, StringComparison.OrdinalIgnoreCase))
            {
                isConvertingToUtc = false;
                convertsServerLocal = true;
            }
            else
            {
                isConvertingToUtc = convertsServerLocal = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Both sides are translated first; a constant compared with a function call may be
        /// rewritten to suit a local-time property, and then a time-zone conversion may be moved
        /// off the property side.
        /// </summary>
        internal override SwqlExpression Visit(BinaryExpression binary)
        {
            var left = binary.Left.Accept(this);
            var right = binary.Right.Accept(this);

            if (left.ExpressionKind == ExpressionKind.FunctionCall && right.ExpressionKind == ExpressionKind.Constant)
            {
                right = this.FixDateTimeKind((FunctionCallExpression)left, (ConstantExpression)right);
            }
            else if (right.ExpressionKind == ExpressionKind.FunctionCall && left.ExpressionKind == ExpressionKind.Constant)
            {
                left = this.FixDateTimeKind((FunctionCallExpression)right, (ConstantExpression)left);
            }

            return OptimizeDateTimeConversion(new BinaryExpression(binary.ExpressionKind, left, right, binary.Negate,
                binary.ResultType));
        }

        /// <summary>
        /// ORDER BY items are resolved in three steps: unqualified names matching a translated
        /// select column become placeholders bound to that column; items that translated to NULL
        /// (no storage) are redirected to a matching select column or to the source's key; other
        /// entity items are renamed to the matching column's alias.
        /// </summary>
        internal override SwqlExpression Visit(OrderByColumn sortColumn)
        {
            OrderByColumn processedColumn;
            if (sortColumn.Expression.ExpressionKind == ExpressionKind.Entity)
            {
                var sortEntityExpr = (EntityExpression)sortColumn.Expression;
                // processedColumns is filled by the select clause, which is visited before ORDER
                // BY, so every select alias can be found here.
                if (!sortEntityExpr.EntityDefined && this.processedColumns.TryGetValue(sortEntityExpr.Member, out var columnExpr))
                {
                    var entityExprToPatch = new EntityExpression(sortColumn.Expression as EntityExpression, null, columnExpr.PropertyRef);
                    this.entityExpressionsToPatch.Add(entityExprToPatch);
                    processedColumn = new OrderByColumn(entityExprToPatch);
                }
                else
                    processedColumn = base.Visit(sortColumn) as OrderByColumn;
            }
            else
            {
                processedColumn = base.Visit(sortColumn) as OrderByColumn;
            }

            if (processedColumn.Expression.ExpressionKind == ExpressionKind.Constant
                && ((ConstantExpression)processedColumn.Expression).Type == ValueType.NULL)
            {
                ColumnExpression columnExpression = null;
                var sortEntityExpr = (EntityExpression)sortColumn.Expression;
                // A qualified NULL item finds its select column through FindColumn, an unqualified
                // one through its alias; either way the column must also be in processedColumns,
                // whose entry supplies the generated alias and property ref used for sorting.
                if (((!sortEntityExpr.EntityDefined && this.currentSelect.SelectClause.GetItemWithAlias(sortEntityExpr.Member, out columnExpression))
                    || (sortEntityExpr.EntityDefined && this.FindColumn(sortEntityExpr, out columnExpression)))
                    && this.processedColumns.TryGetValue(columnExpression.Alias, out columnExpression))
                {
                    processedColumn = new OrderByColumn(
                            new EntityExpression(new QualifiedName(columnExpression.Alias), null,
                                    columnExpression.ResultType, null, columnExpression.PropertyRef),
                            sortColumn.SortDirection);
                }
                else
                {
                    // if the column can't be found add it to the query automatically and sort by the key column
                    // this'll result in the ordering being stable, rather than random.
                    EntityRef sourceEntityRef;
                    // An unqualified item falls back to the first FROM source, a qualified one to
                    // the source with that alias, so the sort stays on real storage and its order
                    // is stable.
                    if (!sortEntityExpr.EntityDefined)
                    {
                        sourceEntityRef = this.currentSelect.FromClause.Sources[0].EntityRef;
                    }
                    else
                    {
                        var aliasName = sortEntityExpr.QualifiedEntity.FullName;
                        sourceEntityRef = this.currentSelect.FromClause.GetSourceForAlias(aliasName).EntityRef;
                    }

                    return new OrderByColumn(this.GetKey(sourceEntityRef), sortColumn.SortDirection);
                }
            }
            else if (sortColumn.Expression.ExpressionKind == ExpressionKind.Entity)
            {
                var sortEntityExpr = (EntityExpression)sortColumn.Expression;
                ColumnExpression columnExpression = null;
                // An unqualified name is looked up first among translated columns, keyed by
                // original alias, then in the select clause; a qualified name must match a select
                // column via FindColumn and that column's translated entry.
                if ((!sortEntityExpr.EntityDefined
                    && (this.processedColumns.TryGetValue(sortEntityExpr.Member, out columnExpression)
                        || this.currentSelect.SelectClause.GetItemWithAlias(sortEntityExpr.Member, out columnExpression)))
                    || (sortEntityExpr.EntityDefined && this.FindColumn(sortEntityExpr, out columnExpression) && this.processedColumns.TryGetValue(columnExpression.Alias, out columnExpression)))
                {
                    var tempEntityExpression = new EntityExpression(
                        qualifiedName: new QualifiedName(columnExpression.Alias),
                        type: columnExpression.ResultType,
                        state: null,
                        propertyRef: columnExpression.PropertyRef);
                    // The new expression replaces the old placeholder in the patch list when one
                    // was queued, and is queued anyway when the column has no property ref to bind
                    // to yet.
                    if (columnExpression.PropertyRef == null || this.entityExpressionsToPatch.Remove(processedColumn.Expression as EntityExpression))
                    {
                        this.entityExpressionsToPatch.Add(tempEntityExpression);
                    }
                    if (processedColumn.Expression.ExpressionKind == ExpressionKind.Entity)
                    {
                        var processedColumnExpression = (EntityExpression)processedColumn.Expression;
                        // When the column is backed by a subquery ref, the new expression takes
                        // the old one's place among the subquery links, so the root rewrite sees
                        // the renamed reference.
                        if (columnExpression.PropertyRef is SubQueryPropertyRef)
                        {
                            if (this.subqueryLinks.Contains(processedColumnExpression))
                            {
                                this.subqueryLinks.Remove(processedColumnExpression);
                            }
                            this.subqueryLinks.Add(tempEntityExpression);
                        }
                    }
                    processedColumn = new OrderByColumn(tempEntityExpression, sortColumn.SortDirection);
                }
            }
            return processedColumn;
        }

        /// <summary>
        /// Returns the first select column that is an entity expression over the same entity
        /// qualifier with the same member, ignoring case; non-entity columns are never matched.
        /// </summary>
        private bool FindColumn(EntityExpression entityExpr, out ColumnExpression returnColumn)
        {
            returnColumn = null;
            foreach (var columnExpression in currentSelect.SelectClause.Columns.Where(c => c.Expression.ExpressionKind == ExpressionKind.Entity))
            {
                var col = (EntityExpression)columnExpression.Expression;
                if (col.ReferencesEntity(entityExpr.QualifiedEntity.FullName)
                    && col.Member.Equals(entityExpr.Member, StringComparison.OrdinalIgnoreCase))
                {
                    returnColumn = columnExpression;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the call only when it is ToUtc or ToLocal (ignoring case) applied to a single
        /// entity expression, i.e. a conversion that can be inverted onto the other side of a
        /// comparison.
        /// </summary>
        private static FunctionCallExpression OptimizeDateTimeGetFuncIfSupported(SwqlExpression expr)
        {
            var functionCallExpr = expr as FunctionCallExpression;
            if (!(functionCallExpr != null
                && functionCallExpr.Parameters.Count == 1
                && functionCallExpr.Parameters[0].ExpressionKind == ExpressionKind.Entity
                && optimizeDateTimeInvertibleFunctions.ContainsKey(functionCallExpr.FunctionName)))
            {
                return null;
            }
            return functionCallExpr;
        }

        private static BinaryExpression OptimizeDateTimeConversion(BinaryExpression expr)
        {
            if (!optimizeDateTimeAllowedExprKinds.Contains(expr.ExpressionKind))
            {
                return expr;
            }

            // A comparison with a bare entity on either side is left alone; only conversions
            // wrapped around properties are rewritten.
            if (expr.Left.ExpressionKind == ExpressionKind.Entity
                || expr.Right.ExpressionKind == ExpressionKind.Entity)
            {
                return expr;
            }

            var leftExpr = OptimizeDateTimeGetFuncIfSupported(expr.Left);
            var rightExpr = OptimizeDateTimeGetFuncIfSupported(expr.Right);
            // The same conversion on both sides cancels: ToUtc(a) = ToUtc(b) becomes a = b.
            if (leftExpr != null && rightExpr != null && string.Equals(leftExpr.FunctionName, rightExpr.FunctionName, StringComparison.OrdinalIgnoreCase))
            {
                return new BinaryExpression(expr.ExpressionKind, leftExpr.Parameters[0], rightExpr.Parameters[0], expr.Negate,
                    expr.ResultType);
            }

            bool functionAppliedOnLeft;
            FunctionCallExpression funcExpr;
            SwqlExpression otherSideExpr;
            if (leftExpr != null)
            {
                functionAppliedOnLeft = true;
                funcExpr = leftExpr;
                otherSideExpr = expr.Right;
            }
            else if (rightExpr != null)
            {
                functionAppliedOnLeft = false;
                funcExpr = rightExpr;
                otherSideExpr = expr.Left;
            }
            else
            {
                return expr;
            }

            // With the conversion on one side, the inverse is applied to the other instead:
            // ToUtc(p) > x becomes p > ToLocal(x), keeping the property bare on its original side.
            var property = funcExpr.Parameters[0];
            var otherSideWithFunction = new FunctionCallExpression(optimizeDateTimeInvertibleFunctions[funcExpr.FunctionName]
                            , new[] { otherSideExpr }, funcExpr.ResultType);

            return new BinaryExpression(
                expr.ExpressionKind,
                functionAppliedOnLeft ? property : otherSideWithFunction, functionAppliedOnLeft ? otherSideWithFunction : property,
                negate: expr.Negate, type: expr.ResultType);
        }

        /// <summary>
        /// Only a call spelled exactly ToUtc (case-sensitive) on one entity, compared with a string
        /// constant, is handled: the string is parsed as a DateTime and reformatted in the
        /// configured local time zone as a DateTime constant.
        /// </summary>
        private SwqlExpression FixDateTimeKind(FunctionCallExpression functionCallExpression, ConstantExpression constantExpression)
        {
            if (functionCallExpression.FunctionName == "ToUtc"
                && functionCallExpression.Parameters.Count == 1
                && functionCallExpression.Parameters[0].ExpressionKind == ExpressionKind.Entity
                && constantExpression.Type == ValueType.String)
            {
                try
                {
                    var localDateTimeStr = TypeHelper.ConvertToDateTime(constantExpression.Value).ToString("o", this.localTimeZone, System.Globalization.CultureInfo.InvariantCulture);
                    var constExpr = ConstantExpression.Make(ValueType.DateTime, localDateTimeStr);
                    log.DebugFormat("Replacing {0} with {1} because it is being compared with a property stored in local time.", constantExpression, constExpr);
                    return constExpr;
                }
                catch (FormatException)
                {
                    // if the above fails, treat the string as a regular string literal
                    log.InfoFormat("String literal '{0}' is compared with a property stored in local time, but it could not be parsed as a DateTime.", constantExpression.Value);
                }
            }

            return constantExpression;
        }

        /// <summary>
        /// Sources resolve in order: entity mapping with partitions filtered by provider (several
        /// give a UNION subquery, one gives a table with joins, none the null entity), then a
        /// relationship mapping, and otherwise the null entity.
        /// </summary>
        private SwqlExpression HandleTable(SourceExpression sourceExpression)
        {
            var conceptualEntityExpression = sourceExpression.Expression as EntityExpression;
            IEntityTypeMapping entityTypeMapping;
            if (!this.schema.GetEntityMapping(conceptualEntityExpression.FullName, out entityTypeMapping))
            {
                // entity not found, attempt a relationship mapping
                IRelationshipMapping relationshipMapping;
                if (this.schema.GetRelationshipMapping(conceptualEntityExpression.FullName, out relationshipMapping))
                {
                    return this.HandleRelationship(sourceExpression, relationshipMapping.Partitions);
                }

                return this.HandleUnmappedEntity(sourceExpression);
            }

            var filteredPartitions = FilterPartitions(sourceExpression.EntityRef, entityTypeMapping.Partitions, this.state);
            if (filteredPartitions.Count > 1)
            {
                return this.HandleEntityPartitions(sourceExpression, filteredPartitions);
            }
            if (filteredPartitions.Count == 1)
            {
                return this.HandleSinglePartitionMapping(sourceExpression, filteredPartitions[0]);
            }

            return this.HandleUnmappedEntity(sourceExpression);
        }

        private SwqlExpression HandleSinglePartitionMapping(SourceExpression sourceExpression, IEntityMappingPartition partition)
        {
            var mappedPartition = this.HandleEntityPartition(sourceExpression, partition, this.state, false, false);
            // The other fragments' joins are queued for the FromClause visit, which puts them
            // after the current join or at the head of the join list.
            this.additionalJoins.AddRange(mappedPartition.OtherFragmentJoins);

            return mappedPartition.FirstFragmentSource;
        }

        /// <summary>
        /// A source with no usable mapping is replaced by the storage table of System.NullEntity's
        /// first fragment under a new alias; its properties then translate to default values or
        /// NULL. Dictionary.Add throws if this source alias was already mapped to that table.
        /// </summary>
        private SourceExpression HandleUnmappedEntity(SourceExpression sourceExpression)
        {
            IEntityType entity;
            this.schema.GetEntity("System.NullEntity", out entity);
            var entityRef = new EntityRef(entity);
            IEntityTypeMapping nullEntityMapping;
            this.schema.GetEntityMapping("System.NullEntity", out nullEntityMapping);
            var nullTableName = nullEntityMapping.Partitions[0].MappingFragments[0].StorageEntityType;

            var key = new ConceptualSourceToStorageMappingKey(sourceExpression.EntityRef.Alias, nullTableName.Identity);
            var alias = this.state.MakeStorageAlias();
            this.storageEntityAliasMap.Add(key, alias);
            var conceptualEntity = entityRef.MakeTableEntityRef(nullTableName, alias);
            this.state.Storage.Add(alias, new StorageReference(nullTableName.FullName, alias, nullTableName, conceptualEntity));

            var source = new SourceExpression(
                new EntityExpression(QualifiedName.ParseName(nullTableName.FullName), null, default(TypeInformation), null, null)
                , alias, null, true, conceptualEntity);
            return source;
        }

        /// <summary>
        /// Builds SELECT over the first partition UNION one SELECT per further partition, each
        /// partition in its own sub-state, every branch projecting one column per conceptual
        /// property name, and exposes the result under this source's partitioned alias.
        /// </summary>
        private SourceExpression HandleEntityPartitions(SourceExpression sourceExpression, IList<IEntityMappingPartition> partitions)
        {
            var unionSubqueryState = this.state.MakeSubQueryState(
                this.state.GenerateInternalAlias(string.Empty), true);
            // This union sequence is deferred LINQ, so the partitions after the first are mapped
            // when it is enumerated, not at this point; each gets a fresh EntityRef
            // (isUnionPartition) so its table refs are separate from the outer source.
            var unionModels = partitions
                .Skip(1)
                .Select(partition => new
                {
                    partition,
                    unionSubqueryState = unionSubqueryState.MakeSubQueryState(
                        unionSubqueryState.GenerateInternalAlias(string.Empty), false)
                })
                .Select(a => new
                {
                    a,
                    unionMappedPartition = this.HandleEntityPartition(sourceExpression, a.partition,
                        a.unionSubqueryState, true, true)
                })
                .Select(a => new
                {
                    a,
                    unionSelectClause = new SelectClause(this.BuildPartitionSelectColumns(sourceExpression.EntityRef.PropertyRefs.Values,
                        a.unionMappedPartition.ConceptualEntityRef))
                })
                .Select(a => new
                {
                    a,
                    unionFromClause = new FromClause(
                        new[] { a.a.unionMappedPartition.FirstFragmentSource },
                        a.a.unionMappedPartition.OtherFragmentJoins)
                })
                .Select(a => new
                {
                    a,
                    unionSelect = new SelectStatement(
                        a.a.unionSelectClause,
                        a.unionFromClause,
                        null, null, null, null, null, null,
                        a.a.a.a.unionSubqueryState.SelectStatementTag)
                })
                .Select(a => new UnionClause(a.unionSelect));

            // The first partition reuses the source's own EntityRef, so column refs created for it
            // are visible through the outer source.
            var firstMappedPartition = this.HandleEntityPartition(sourceExpression, partitions[0], unionSubqueryState, false, true);
            var firstSelectClause = new SelectClause(this.BuildPartitionSelectColumns(sourceExpression.EntityRef.PropertyRefs.Values,
                        firstMappedPartition.ConceptualEntityRef));
            var fromClause = new FromClause(new[] { firstMappedPartition.FirstFragmentSource }
                    , firstMappedPartition.OtherFragmentJoins);
            var select = new SelectStatement(firstSelectClause, fromClause, null, null, null, unionModels, null, null,
                unionSubqueryState.SelectStatementTag);

            // The same alias HandlePropertyFromMultiplePartitions uses for its placeholders,
            // because both go through GetPartitionedStorageAlias with the same source alias.
            var alias = this.GetPartitionedStorageAlias(sourceExpression.Alias);

            var subquerySourceEntityRef = new SubqueryEntityRef(alias, select.FromClause.Sources[0].EntityRef,
                new Dictionary<string, PropertyRef>(), new Dictionary<string, NavigationPropertyRef>());
            // Registering the subquery ref here makes Visit(SelectStatement) run the patch pass,
            // which binds the placeholders to this subquery's columns.
            this.replacedEntityExpression.Add(alias, subquerySourceEntityRef);

            return new SourceExpression(select, alias, null, true, subquerySourceEntityRef);
        }

        /// <summary>
        /// Lazy iterator: for each distinct conceptual property name it finds the storage column
        /// among the partition's tables whose conceptual property identity matches, ignoring case,
        /// and projects it under the property name. A missing column throws only when the sequence
        /// is enumerated.
        /// </summary>
        private IEnumerable<ColumnExpression> BuildPartitionSelectColumns(IEnumerable<PropertyRef> conceptualProperties, EntityRef conceptualEntityRef)
        {
            foreach (var conceptualGroup in conceptualProperties.GroupBy(p => p.Property.Name))
            {
                var conceptualPropertyRef = conceptualGroup.First();
                // Every column ref on these tables is assumed to be a StoragePropertyRef; any
                // other kind throws an InvalidCastException.
                var storageProperty = conceptualEntityRef.Tables.SelectMany(t => t.Columns).FirstOrDefault(cr => string.Equals(conceptualPropertyRef.Property.Identity, ((StoragePropertyRef)cr).ConceptualProperty.Property.Identity, StringComparison.OrdinalIgnoreCase));
                if (storageProperty == null) {
                    throw new System.InvalidOperationException("Storage property not found for the conceptual property '" + conceptualPropertyRef.Property.FullName + "' on Entity '" + conceptualEntityRef.Entity.FullName + "', internal consistency error.");
                }
                var qualifiedName = new QualifiedName(storageProperty.Parent.Alias);
                yield return new ColumnExpression(
                new EntityExpression(
                    qualifiedName,
                    storageProperty.Property.Name,
                    storageProperty.Type,
                    ProcessingState.Empty.SetStorageAlias(conceptualPropertyRef.Property.Name),
                    storageProperty), conceptualPropertyRef.Property.Name, null, null, storageProperty.Type, null);
            }
        }

        /// <summary>
        /// A partition is kept if the entity is not federated in any way, if no participating
        /// providers were recorded for this source, or if any of its fragments comes from a
        /// participating provider; the break adds each partition once, and a partition with no
        /// fragments is never kept.
        /// </summary>
        private IList<IEntityMappingPartition> FilterPartitions(EntityRef source, IEnumerable<IEntityMappingPartition> partitions, PreProcessorState currentState)
        {
            var conceptualEntity = source.Entity;
            var filteredPartitions = new List<IEntityMappingPartition>();
            foreach (var partition in partitions)
            {
                foreach (var m in partition.MappingFragments)
                {
                    HashSet<string> participatingProviders;

                    if ((!conceptualEntity.Federate &&
                        !conceptualEntity.IsFederated &&
                        !conceptualEntity.IsAbstractWithFinalProperties()) ||
                        !currentState.ParticipatingProviders.TryGetValue(source, out participatingProviders) ||
                        participatingProviders.Contains(m.StorageEntityType.ProviderName))
                    {
                        filteredPartitions.Add(partition);
                        break;
                    }
                }
            }
            return filteredPartitions;
        }

        // This method handles both sides of a union and multi-polymorphic entity partition mapping.
        // This dual purpose is the reason for isUnionPartition and partOfMultiPartitionEntity.
        private MappedPartition HandleEntityPartition(SourceExpression sourceExpression,
                IEntityMappingPartition partition, PreProcessorState currentState, bool isUnionPartition, bool partOfMultiPartitionEntity)
        {
            var conceptualEntityRef = isUnionPartition ? new EntityRef(sourceExpression.EntityRef.Entity) : sourceExpression.EntityRef;
            var entity = sourceExpression.Expression as EntityExpression;
            MappedPartition result = null;

            foreach (MappingFragment frag in partition.MappingFragments)
            {
                IDataProvider provider;
                // The lookup result is not checked; the provider is used below to translate
                // type-condition column types.
                this.catalog.TryGetDataProvider(frag.StorageEntityType.ProviderName,
                    out provider);

                var key = new ConceptualSourceToStorageMappingKey(sourceExpression.EntityRef.Alias,
                    frag.StorageEntityName);
                JoinClause join = null;
                string alias;
                // if the fragment was already seen, use its existing name. ie: partitions due to inheritance
                if (!this.storageEntityAliasMap.TryGetValue(key, out alias))
                {
                    //optional fragments without referenced columns don't generate source or join information
                    if (frag.Optional)
                    {
                        // An optional fragment is skipped only when no property referenced on the
                        // source is mapped by it; the check applies only when no alias exists yet
                        // for it.
                        var selectedColumns = sourceExpression.EntityRef.PropertyRefs.Any(p => frag.Mappings.ContainsKey(p.Value.Property.Name));
                        if (!selectedColumns)
                        {
                            continue;
                        }
                    }

                    alias = currentState.MakeStorageAlias();
                    this.storageEntityAliasMap.Add(key, alias);
                }

                EntityExpression tableEntity = new EntityExpression(QualifiedName.ParseName(frag.StorageEntityType.FullName), null, default(TypeInformation), null, null);
                // A parameterised storage table requires the source to pass exactly as many
                // arguments; otherwise ParserException.
                if (frag.StorageEntityType.Arguments.Count > 0)
                {
                    if (sourceExpression.Arguments == null || frag.StorageEntityType.Arguments.Count != sourceExpression.Arguments.Count)
                    {
                        throw new ParserException(string.Format("Invalid number of arguments passed to '{0}'", entity.FullName));
                    }
                }

                EntityRef conceptualEntityTable;
                if (!conceptualEntityRef.TryGetTableEntityRef(alias, out conceptualEntityTable))
                {
                    conceptualEntityTable = conceptualEntityRef.MakeTableEntityRef(frag.StorageEntityType, alias);
                }

                var parameters = this.HandleArguments(frag, sourceExpression.Arguments);
                // A transient fragment always gets nolock = true unless an argument with that
                // name, ignoring case, was passed already.
                if (frag.Transient)
                {
                    if (parameters == null || !parameters.Any(p => p.Name.Equals("nolock", StringComparison.OrdinalIgnoreCase)))
                    {
                        var noLockParm = new ParameterValueExpression("nolock", ConstantExpression.Make(ValueType.Boolean, "true", TypeInformation.Boolean));
                        if (parameters == null) parameters = new List<ParameterValueExpression>();
                        parameters.Add(noLockParm);
                    }
                }

                var table = new SourceExpression(tableEntity, alias, parameters, true, conceptualEntityTable);

                // add columns to table ref
                foreach (PropertyRef propertyRef in sourceExpression.EntityRef.PropertyRefs.Values)
                {
                    var column = frag.Mappings.FirstOrDefault(mapping => mapping.Property.Equals(propertyRef.Property.Name, StringComparison.Ordinal));
                    if (column != null)
                    {
                        // For a single-partition entity. the storage table reference columns have the same name as the conceptual property. For multi-mapped-partition entities,
                        // we must allow multiple mappings to one conceptual property by discriminating on the storage entity name. This is the partOfMultiPartitionEntity discrimant.
                        string conceptualPropertyName = partOfMultiPartitionEntity ? propertyRef.Property.Name : propertyRef.Alias;

                        PropertyRef columnProperty;
                        // table references might be "reused" when an enity has multiple partitions (ie: polymorphism due to inheritance)
                        // if we already have a column reference for this property, reuse it
                        if (!conceptualEntityTable.TryGetColumnRef(conceptualPropertyName, out columnProperty))
                        {
                            string fullName = EntityRef.MakeFullName(frag.StorageEntityType, column.Column);
                            conceptualEntityTable.MakeColumnRef(propertyRef, frag.StorageEntityType.Properties[column.Column],
                                fullName, conceptualPropertyName);
                        }
                    }
                }

                currentState.Storage.Add(alias,
                    new StorageReference(frag.StorageEntityType.FullName, alias, frag.StorageEntityType,
                        conceptualEntityTable));

                // The first fragment that is not skipped becomes the partition's source; each
                // later one is joined to it.
                if (result == null)
                {
                    result = new MappedPartition(table, conceptualEntityRef);
                }
                else
                {

                    BinaryExpression joinBin = null;
                    var firstFragStorage = currentState.Storage[result.FirstFragmentSource.Alias].Storage;
                    // Without explicit key mappings, keys are paired by position up to the shorter
                    // list, e.g. keys (A, B) on the first table and (X) on this one give only X =
                    // A.
                    if (frag.KeyMappings.Count == 0)
                    {
                        var leftKeys = firstFragStorage.Keys;
                        var rightKeys = frag.StorageEntityType.Keys;
                        for (int i = 0; i < leftKeys.Count && i < rightKeys.Count; i++)
                        {
                            var rightPropName = rightKeys[i].Name;
                            var leftPropName = leftKeys[i].Name;
                            joinBin = CreateMappingJoin(result, frag, alias, conceptualEntityTable,
                                table, joinBin, firstFragStorage, rightPropName, leftPropName);
                        }
                    }
                    else
                    {
                        foreach (KeyMapping keyMapping in frag.KeyMappings)
                        {
                            // Destination names a column of this fragment and Source a column of
                            // the first fragment, matching CreateMappingJoin's left and right.
                            joinBin = CreateMappingJoin(result, frag, alias, conceptualEntityTable,
                                table, joinBin, firstFragStorage, keyMapping.Destination, keyMapping.Source);
                        }
                    }

                    if (joinBin != null)
                    {
                        // When this source is the source of the join being visited, fragment joins
                        // use that join's type, so a LEFT JOIN to the entity stays a LEFT JOIN
                        // across its tables; otherwise the fragment's mapping decides between
                        // INNER and LEFT.
                        var joinType = this.currentJoin != null && this.currentJoin.Source.Equals(sourceExpression)
                            ? this.currentJoin.Type
                            : frag.JoinType == MappingJoinType.Inner ? JoinType.Inner : JoinType.Left;
                        join = new JoinClause(table, joinType, joinBin);
                    }

                }

                BinaryExpression conditionExpr = null;
                foreach (EntityTypeConditionElement typeCondition in frag.EntityTypeConditions)
                {

                    var columnName = table.EntityRef.MakeFullName(typeCondition.ColumnName);
                    var columnType = frag.StorageEntityType.Properties[typeCondition.ColumnName];

                    PropertyRef columnRef;
                    // Condition columns not selected by the query get a column ref on the table,
                    // so the filter refers to a known storage column.
                    if (!table.EntityRef.TryGetColumnRef(typeCondition.ColumnName, out columnRef))
                    {
                        PropertyRef pr = new PropertyRef(table.EntityRef, columnType, columnName, provider.TranslateType(columnType.TypeName));
                        pr.OutputName = typeCondition.ColumnName;
                        columnRef = table.EntityRef.MakeColumnRef(pr, columnType, columnName, typeCondition.ColumnName);
                    }

                    var valueType = provider.TranslateType(columnRef.Property.TypeName);
                    var column = new EntityExpression(((IQualifiedName)new QualifiedName(
                            new[] { alias, typeCondition.ColumnName }))
                        , null, valueType, state: null, propertyRef: columnRef);

                    EnsurePropertyIsReferenced(table.EntityRef, column);

                    var value = ConstantExpression.Make(ValueType.String, typeCondition.Value);
                    var binExpr = new BinaryExpression(ExpressionKind.Equal, column, value, false);
                    // A joined fragment's conditions go into its ON clause; the first fragment's
                    // conditions are combined here and added to the statement-level filters below.
                    if (join != null)
                    {
                        var expression = new BinaryExpression(ExpressionKind.And, join.OnFragment, binExpr, false);
                        join = new JoinClause(join.Source, join.Type, expression);
                    }
                    else if (conditionExpr != null)
                    {
                        conditionExpr = new BinaryExpression(ExpressionKind.And, conditionExpr, binExpr, false);
                    }
                    else
                    {
                        conditionExpr = binExpr;
                    }
                }
                if (conditionExpr != null)
                {
                    if (this.additionalFilterExpressions != null)
                    {
                        this.additionalFilterExpressions = new BinaryExpression(ExpressionKind.And, this.additionalFilterExpressions, conditionExpr, false);
                    }
                    else
                    {
                        this.additionalFilterExpressions = conditionExpr;
                    }
                }

                if (join != null)
                {
                    result.OtherFragmentJoins.Add(join);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds alias.left = first.right over the given column names, creating column refs on
        /// either table if missing, and ANDs it onto the condition so far, e.g. keys K1 and K2 give
        /// (t2.K1 = t1.K1) AND (t2.K2 = t1.K2).
        /// </summary>
        private BinaryExpression CreateMappingJoin(MappedPartition mappedPartition, MappingFragment frag, string alias,
            EntityRef tableRef, SourceExpression source, BinaryExpression joinBin, IStorageElement firstFragStorage, string leftPropertyName, string rightPropertyName)
        {
            IDataProvider provider;
            // The provider is looked up from this fragment's storage type and also translates the
            // first fragment's column type.
            this.catalog.TryGetDataProvider(frag.StorageEntityType.ProviderName, out provider);

            var leftStorage = source.EntityRef.MakeFullName(leftPropertyName);
            var leftType = frag.StorageEntityType.Properties[leftPropertyName];
            var leftProp = new PropertyRef(tableRef, leftType, fullName: leftStorage, type: provider.TranslateType(leftType.TypeName))
            {
                OutputName = leftPropertyName
            };
            PropertyRef leftPropRef;
            if (!tableRef.TryGetColumnRef(leftProp.Alias, out leftPropRef))
            {
                leftPropRef = tableRef.MakeColumnRef(leftProp, leftType, leftStorage, leftProp.Alias);
            }

            var left = new EntityExpression(
                propertyRef: leftPropRef,
                type: provider.TranslateType(leftType.TypeName),
                state: null,
                qualifiedName: (IQualifiedName)new QualifiedName(new[] { alias, leftPropertyName }));
            EnsurePropertyIsReferenced(source.EntityRef, left);

            var rightStorage = mappedPartition.FirstFragmentSource.EntityRef.MakeFullName(rightPropertyName);
            var rightType = firstFragStorage.Properties[rightPropertyName];
            var rightProp = new PropertyRef(mappedPartition.FirstFragmentSource.EntityRef, rightType, fullName: rightStorage, type: provider.TranslateType(rightType.TypeName))
            {
                OutputName = rightPropertyName
            };
            PropertyRef rightPropRef;
            if (!mappedPartition.FirstFragmentSource.EntityRef.TryGetColumnRef(rightProp.Alias, out rightPropRef))
            {
                rightPropRef = mappedPartition.FirstFragmentSource.EntityRef.MakeColumnRef(rightProp, rightType,
                    rightStorage, alias: rightProp.Alias);
            }

            var right = new EntityExpression(propertyRef: rightPropRef,
                type: provider.TranslateType(rightType.TypeName), state: null,
                qualifiedName:
                    (IQualifiedName)
                    new QualifiedName(
                        new[] { mappedPartition.FirstFragmentSource.Alias, rightPropertyName }));
            EnsurePropertyIsReferenced(mappedPartition.FirstFragmentSource.EntityRef, right);

            var bin = new BinaryExpression(ExpressionKind.Equal, left, right, false);
            if (joinBin == null)
            {
                joinBin = bin;
            }
            else
            {
                joinBin = new BinaryExpression(ExpressionKind.And, joinBin, bin, false);
            }
            return joinBin;
        }

        /// <summary>
        /// Maps a relationship source: one MappedFragment per fragment of every partition; a single
        /// fragment becomes a plain table, a fragment picked by the enclosing join becomes a
        /// replaced table, and otherwise all fragments are combined into a UNION subquery under the
        /// partitioned alias.
        /// </summary>
        private SourceExpression HandleRelationship(SourceExpression sourceExpression, IEnumerable<IEntityMappingPartition> partitions)
        {
            var mappings = new List<MappedFragment>();
            foreach (var m in partitions.SelectMany(p => p.MappingFragments.Select(m => m)))
            {
                var filterAlias = this.GetFragmentStorageAlias(sourceExpression.EntityRef.Alias, m.Identity);
                var map = new MappedFragment(m, filterAlias);
                var table = new EntityExpression(QualifiedName.ParseName(m.StorageEntityType.Identity), null, default(TypeInformation), null, null);
                EntityRef tableRef;
                if (!sourceExpression.EntityRef.TryGetTableEntityRef(filterAlias, out tableRef))
                {
                    tableRef = sourceExpression.EntityRef.MakeTableEntityRef(m.StorageEntityType, filterAlias);
                }
                map.SourceExpression = new SourceExpression(table, filterAlias, null, true, tableRef);

                // add columns to table ref
                foreach (PropertyRef propertyRef in sourceExpression.EntityRef.PropertyRefs.Values)
                {
                    var column = m.Mappings.FirstOrDefault(mapping => mapping.Property.Equals(propertyRef.Property.Name, StringComparison.Ordinal));
                    if (column != null)
                    {
                        PropertyRef columnRef;
                        // table references might be "reused" when an enity has multiple partitions (ie: polymorphism due to inheritance)
                        // if we already have a column reference for this property, reuse it (only if the storage entities are the same)
                        if (!tableRef.TryGetColumnRef(propertyRef.Alias, out columnRef))
                        {
                            string fullName = EntityRef.MakeFullName(m.StorageEntityType, column.Column);
                            columnRef = tableRef.MakeColumnRef(propertyRef, m.StorageEntityType.Properties[column.Column],
                                fullName, propertyRef.Alias);
                        }
                        map.ColumnRefs.Add(columnRef);
                    }
                    else if (propertyRef.Property.Expression != null || propertyRef.Property.DefaultValue != string.Empty)
                    {
                        var computedPropRef = new ComputedPropertyRef(propertyRef.Alias, propertyRef.Property);
                        computedPropRef.Parent = propertyRef.Parent;
                        computedPropRef.ConceptualPropertyType = propertyRef.ConceptualPropertyType;
                        map.ComputedRefs.Add(computedPropRef);
                    }
                }
                mappings.Add(map);
            }

            // With one fragment no subquery is needed: the table is registered under its fragment
            // alias and returned directly.
            if (mappings.Count == 1)
            {
                var mapping = mappings[0];
                this.state.Storage.Add(
                    mapping.Alias,
                    new StorageReference(
                        mapping.Fragment.StorageEntityType.Identity,
                        mapping.Alias,
                        mapping.Fragment.StorageEntityType,
                        mapping.SourceExpression.EntityRef)
                    );
                return mapping.SourceExpression;
            }

            // Kludge to un-doubly-nest the source when a split (of the same relationship mapping) entity is
            //  joined to from a projection/sort. Without this kludge, the projection/sort must (and does)
            //  reconstruct the fully-qualified follower relationship as a correlated (but section-flat)
            //  subquery with join & split table storage reference prefixes back to redundantly column-
            //  identified inner subqueries (of the same relationship).
            if (!string.IsNullOrEmpty(this.currentRelationshipJoinTag))
            {
                // Storage names of all fragments of the entity named by the join tag; a tag that
                // is not an entity mapping gives an empty list, so no fragment matches and the
                // union path is taken.
                var currentRelationshipStorageEntityNames = this.RetrieveStorageEntityNames(this.currentRelationshipJoinTag);
                MappedFragment callerMappedFragment = null;
                bool multipleMatchingFragments = false;
                foreach (var mappedfragment in mappings)
                {
                    foreach (var storageEntityName in currentRelationshipStorageEntityNames)
                    {
                        foreach (var relStorageEntityName in ((RelationshipPartition)mappedfragment.Fragment.Parent).RelatedStorageNames)
                        {
                            if (storageEntityName.Equals(relStorageEntityName, StringComparison.OrdinalIgnoreCase))
                            {
                                // Any second match, even the same fragment matching another
                                // storage name, marks the choice as ambiguous and falls back to
                                // the union.
                                if (callerMappedFragment != null)
                                {
                                    multipleMatchingFragments = true;
                                }
                                callerMappedFragment = mappedfragment;
                            }
                        }
                    }
                }

                if (!multipleMatchingFragments && callerMappedFragment != null)
                {
                    // The chosen fragment is re-aliased from the source's own alias and recorded
                    // as replaced, so placeholders qualified by that alias are patched against its
                    // table ref.
                    var filterAlias = this.GetFragmentStorageAlias(sourceExpression.Alias, callerMappedFragment.Fragment.Identity);
                    callerMappedFragment.SourceExpression.EntityRef.Alias = filterAlias;
                    this.state.Storage.Add(
                        filterAlias,
                        new StorageReference(
                            callerMappedFragment.Fragment.StorageEntityType.Identity,
                            filterAlias,
                            callerMappedFragment.Fragment.StorageEntityType,
                            callerMappedFragment.SourceExpression.EntityRef)
                        );
                    this.replacedEntityExpression.Add(
                        filterAlias,
                        callerMappedFragment.SourceExpression.EntityRef);
                    return new SourceExpression(callerMappedFragment.SourceExpression.Expression, filterAlias, null, true, callerMappedFragment.SourceExpression.EntityRef);
                }
            }

            SelectStatement select = null;
            // The first branch's sub-state becomes the parent of later branches' states, so every
            // branch's layer alias is generated below the first branch.
            var unionState = this.state;

            foreach (var mapping in mappings)
            {
                var selectColumns = new List<ColumnExpression>();
                foreach (var colRef in mapping.ColumnRefs)
                {
                    var expression = new ColumnExpression(new EntityExpression(new QualifiedName(mapping.Alias, colRef.Property.Name), null, default(TypeInformation), null, colRef), colRef.Alias, null, null);
                    selectColumns.Add(expression);
                }

                foreach (var computedRef in mapping.ComputedRefs)
                {
                    // Computed refs with no expression but a default value are projected as
                    // constants; computed refs with an expression get no column in the branch.
                    if (computedRef.Property.Expression == null && computedRef.Property.DefaultValue != string.Empty)
                    {
                        var expression = new ColumnExpression(this.GetDefaultValueExpression(computedRef), computedRef.Alias, computedRef, null, computedRef.ConceptualPropertyType, null);
                        selectColumns.Add(expression);
                    }
                }

                var selectClause = new SelectClause(selectColumns);
                var from = new FromClause(new[] { mapping.SourceExpression });
                var layerAlias = unionState.GenerateInternalAlias(string.Empty);
                var subQueryState = unionState.MakeSubQueryState(layerAlias, true);

                // create a new state for the subquery
                subQueryState.Storage.Add(
                    mapping.Alias,
                    new StorageReference(
                        mapping.Fragment.StorageEntityType.Identity,
                        mapping.Alias,
                        mapping.Fragment.StorageEntityType,
                        mapping.SourceExpression.EntityRef));

                var mappedSelect = new SelectStatement(selectClause, from, null, null, null, null, null, null,
                    layerAlias);
                if (select == null)
                {
                    select = mappedSelect;
                    unionState = subQueryState;
                }
                else
                {
                    select = select.AddUnion(new UnionClause(mappedSelect));
                }
            }

            var sourceAlias = this.GetPartitionedStorageAlias(sourceExpression.Alias);
            // Only the first fragment's column refs become subquery property refs, so the subquery
            // exposes those names to the outer query.
            var subquery = new SubqueryEntityRef(sourceAlias, select.FromClause.Sources[0].EntityRef, new Dictionary<string, PropertyRef>(), new Dictionary<string, NavigationPropertyRef>());
            foreach (var prop in mappings[0].ColumnRefs)
            {
                subquery.PropertyRefs.Add(prop.Alias, new SubQueryPropertyRef(prop.Alias, prop, subquery));
            }

            this.replacedEntityExpression.Add(sourceAlias, subquery);
            return new SourceExpression(select, sourceAlias, null, true, subquery);
        }

        /// <summary>
        /// Adds the expression's column ref to the entity ref unless a column with the same
        /// identity is already there, so join and filter columns are part of the table reference.
        /// </summary>
        private static void EnsurePropertyIsReferenced(EntityRef entityRef, EntityExpression columnNameExpression)
        {
            if (!entityRef.Columns.Any(c => c.Identity == columnNameExpression.PropertyRef.Identity))
            {
                entityRef.MakeColumnRef(columnNameExpression.PropertyRef, columnNameExpression.PropertyRef.Property, columnNameExpression.PropertyRef.FullName,
                                        columnNameExpression.PropertyRef.Alias);
            }
        }

        /// <summary>
        /// Null arguments give null. Mapped arguments are renamed from source to destination name
        /// and translated; arguments listed as system-entity arguments pass through under their own
        /// names after them. Duplicate names throw in ToDictionary, and a mapped source argument
        /// that was not passed throws KeyNotFoundException.
        /// </summary>
        private List<ParameterValueExpression> HandleArguments(MappingFragment frag, IEnumerable<ParameterValueExpression> arguments)
        {
            if (arguments == null) return null;

            var lookup = arguments.ToDictionary(param => param.Name, StringComparer.OrdinalIgnoreCase);
            var mappedArgs = frag.ArgumentMappings.Select(argMapping => new ParameterValueExpression(argMapping.Destination, lookup[argMapping.Source].Value.Accept(this)));

            // For backward compatibility, arguments that are specific to system entities are passed through.
            var systemArgs = arguments
                .Where(param => SystemEntityArguments.Arguments.Contains(param.Name, StringComparer.OrdinalIgnoreCase))
                .Select(param => new ParameterValueExpression(param.Name, param.Value.Accept(this)));

            return mappedArgs.Concat(systemArgs).ToList();
        }

        /// <summary>
        /// Dispatch by property ref kind: subquery refs become references into the subquery alias,
        /// computed refs use their storage alias, and plain properties go through the entity or
        /// relationship mapping of their parent, defaulting to a constant when neither exists.
        /// </summary>
        private SwqlExpression HandleProperty(EntityExpression entityExpression)
        {
            IEntityTypeMapping entityMapping;
            if (entityExpression.PropertyRef is SubQueryPropertyRef)
            {
                var propertyRef = entityExpression.PropertyRef as SubQueryPropertyRef;
                // The subquery alias comes from the qualifier when there is one, otherwise from
                // the property's parent, so both spellings reach the same alias.
                var alias = this.GetSubqueryStorageAlias(entityExpression.EntityDefined ? entityExpression.QualifiedEntity.FullName : propertyRef.Parent.Alias);
                // A computed target that already has storage is referenced directly as
                // alias.storageAlias and needs no later link rewrite.
                if (propertyRef.TargetPropertyRef is ComputedPropertyRef && propertyRef.TargetPropertyRef.Storage != null)
                {
                    var pr = propertyRef.TargetPropertyRef.Storage;
                    return new EntityExpression(((IQualifiedName)new QualifiedName(alias, pr.Alias)), null, entityExpression.ResultType, null, pr);
                }
                else
                {
                    // Unqualified references stay unqualified; the expression is recorded as a
                    // subquery link so the root rewrite can bind it to the target's storage.
                    var entityExpr = new EntityExpression(new QualifiedName(entityExpression.EntityDefined ? alias : string.Empty, entityExpression.Member), null, entityExpression.ResultType, null, propertyRef);
                    this.subqueryLinks.Add(entityExpr);
                    return entityExpr;
                }
            }

            if (entityExpression.PropertyRef is ComputedPropertyRef computedPropertyRef)
            {
                return new EntityExpression(
                        qualifiedName: new QualifiedName(entityExpression.PropertyRef.Storage.Alias),
                        type: entityExpression.ResultType,
                        state: null,
                        propertyRef: entityExpression.PropertyRef);
            }
            // get the entity mapping and replace conceptual entity name with storage expression
            if (!this.schema.GetEntityMapping(entityExpression.PropertyRef.Parent.Entity.FullName, out entityMapping))
            {
                IRelationshipMapping relationshipMapping;
                if (this.schema.GetRelationshipMapping(entityExpression.PropertyRef.Parent.Entity.FullName, out relationshipMapping))
                {
                    return this.HandlePropertyFromRelationship(relationshipMapping, entityExpression);
                }

                return this.GetDefaultValueExpression(entityExpression.PropertyRef);
            }

            return this.HandlePropertyFromEntity(entityMapping, entityExpression);
        }

        /// <summary>
        /// Returns the property's default value as a constant of its conceptual type, or a NULL
        /// constant; the NULL case is what the aggregate and ORDER BY handlers detect as an
        /// unmapped property.
        /// </summary>
        private SwqlExpression GetDefaultValueExpression(PropertyRef propertyRef)

        {
            if (!string.IsNullOrEmpty(propertyRef.Property.DefaultValue))
            {
                return ConstantExpression.Make(propertyRef.ConceptualPropertyType.GetValueType(), propertyRef.Property.DefaultValue, propertyRef.ConceptualPropertyType);
            }

            return ConstantExpression.Make(ValueType.NULL, "NULL", propertyRef.ConceptualPropertyType);
        }

        private SwqlExpression HandlePropertyFromEntity(IEntityTypeMapping entityMapping,
            EntityExpression entityExpression)
        {
            // Uses the same provider filter as HandleTable, so a property and its source agree on
            // whether the entity is a table, a union subquery or unmapped.
            var filteredPartitions = FilterPartitions(entityExpression.PropertyRef.Parent, entityMapping.Partitions, this.state);
            if (filteredPartitions.Count > 1)
            {
                return this.HandlePropertyFromMultiplePartitions(entityExpression);
            }
            if (filteredPartitions.Count == 1)
            {
                return this.HandlePropertyFromEntityWithSinglePartitions(filteredPartitions[0],
                    entityExpression);
            }

            return this.GetDefaultValueExpression(entityExpression.PropertyRef);
        }

        private SwqlExpression HandlePropertyFromEntityWithSinglePartitions(IEntityMappingPartition partition,
            EntityExpression conceptualEntityExpression)
        {
            // The first fragment that maps the property supplies the column; if none does, the
            // default value is used.
            foreach (var m in partition.MappingFragments)
            {
                SwqlExpression expr;
                if (this.TryMakeStorageExpression(conceptualEntityExpression, m, out expr))
                    return expr;
            }
            return this.GetDefaultValueExpression(conceptualEntityExpression.PropertyRef);
        }

        /// <summary>
        /// Emits a placeholder alias.propertyName with the property name as conceptual alias; the
        /// union subquery built for the source projects a column under that same name, and the
        /// patch pass later binds the placeholder to it.
        /// </summary>
        private SwqlExpression HandlePropertyFromMultiplePartitions(EntityExpression conceptualEntityExpression)
        {
            // if the property ref was mapped from multiple tables it won't be stored in the property ref, wrap it in a select clause
            // create an entity expression that references the new union statement
            var alias = this.GetPartitionedStorageAlias(conceptualEntityExpression.PropertyRef.Parent.Alias);
            var propName = conceptualEntityExpression.PropertyRef.Property.Name;
            var expr = new EntityExpression(((IQualifiedName)new QualifiedName(alias)), propName, conceptualEntityExpression.ResultType, ProcessingState.Empty.SetConceptualAlias(propName), conceptualEntityExpression.PropertyRef);
            this.entityExpressionsToPatch.Add(expr);  // so we can fix it later

            // store the conceptual entity expression so we can fix it's storage property later
            var key = new ConceptualSourceToStorageMappingKey(
                conceptualEntityExpression.PropertyRef.Property.Name,
                alias);
            LinkedList<EntityExpression> entityExpressions;
            if (!this.conceptualExpressionsForEntityExpressionToPatch.TryGetValue(key, out entityExpressions))
            {
                entityExpressions = new LinkedList<EntityExpression>();
                this.conceptualExpressionsForEntityExpressionToPatch.Add(key, entityExpressions);
            }
            // Several conceptual expressions may share one key, e.g. the same property used in
            // SELECT and WHERE; all of them get the same storage ref during patching.
            entityExpressions.AddLast(conceptualEntityExpression);
            return expr;
        }

        private SwqlExpression HandlePropertyFromRelationship(IRelationshipMapping relationshipMapping, EntityExpression entityExpression)
        {
            // A relationship with several partitions is answered with a placeholder into the
            // partitioned subquery, as for entities.
            if (relationshipMapping.Partitions.Count > 1)
            {
                return HandlePropertyFromMultiplePartitions(entityExpression);
            }

            return this.HandlePropertyFromRelationshipWithSingleFragment(relationshipMapping, entityExpression);
        }

        private SwqlExpression HandlePropertyFromRelationshipWithSingleFragment(IRelationshipMapping relationshipMapping, EntityExpression conceptualEntityExpression)
        {
            // Only the first fragment of the single partition is consulted; if it does not map the
            // property, the default value is used.
            var fragment = relationshipMapping.Partitions[0].MappingFragments[0];
            SwqlExpression expr;
            return this.TryMakeStorageExpression(conceptualEntityExpression, fragment, out expr)
                    ? expr
                    : this.GetDefaultValueExpression(conceptualEntityExpression.PropertyRef);
        }

        /// <summary>
        /// Succeeds only when the fragment maps the property by exact name: the column is then
        /// referenced as fragmentAlias.column under the shared fragment alias, wrapped in the
        /// mapping's transform if any, and the conceptual property ref's Storage is set to the
        /// column ref.
        /// </summary>
        private bool TryMakeStorageExpression(EntityExpression conceptualEntityExpression, IMappingFragment mappingFragment, out SwqlExpression storageExpression)
        {
            storageExpression = null;

            // find the mapped column name and type
            var mappedProperty = mappingFragment.Mappings
                .FirstOrDefault(mapping => mapping.Property.Equals(conceptualEntityExpression.PropertyRef.Property.Name, StringComparison.Ordinal));
            if (mappedProperty == null)
            {
                return false;
            }

            // find the table alias, create a new shared alias if needed
            var fragmentAlias = this.GetFragmentStorageAlias(conceptualEntityExpression.PropertyRef.Parent.Alias, mappingFragment.StorageEntityType.Identity);
            EntityRef fragmentRef;
            if (!conceptualEntityExpression.PropertyRef.Parent.TryGetTableEntityRef(fragmentAlias, out fragmentRef))
            {
                fragmentRef = conceptualEntityExpression.PropertyRef.Parent.MakeTableEntityRef(mappingFragment.StorageEntityType, fragmentAlias);
            }

            var storageProperty = mappingFragment.StorageEntityType.Properties[mappedProperty.Column];
            PropertyRef columnProperty;
            if (!fragmentRef.TryGetColumnRef(conceptualEntityExpression.PropertyRef.Alias, out columnProperty))
            {
                string fullName = EntityRef.MakeFullName(mappingFragment.StorageEntityType, mappedProperty.Column);
                columnProperty = fragmentRef.MakeColumnRef(conceptualEntityExpression.PropertyRef, storageProperty, fullName,
                    conceptualEntityExpression.PropertyRef.Alias);
            }

            EntityExpression left = new EntityExpression(((IQualifiedName)new QualifiedName(new[] { fragmentAlias, mappedProperty.Column })),
            null, conceptualEntityExpression.ResultType, state: null, propertyRef: columnProperty);

            if (mappedProperty.Transform == null)
            {
                storageExpression = left;
            }
            else
            {
                var returnType = this.catalog.GetFunctionReturnType(mappedProperty.Transform.FunctionName, new[] { left.ResultType });

                string funcName = mappedProperty.Transform.FunctionName;
                // When the configured local time zone differs from the machine's local zone, a
                // ToUtc transform becomes ToUtcFromServerLocal.
                if ("ToUtc".Equals(funcName, StringComparison.OrdinalIgnoreCase) && !System.TimeZoneInfo.Local.Equals(this.localTimeZone))
                {
                    funcName = "ToUtcFromServerLocal";
                }
                storageExpression = new FunctionCallExpression(funcName, new[] { left }, returnType);
            }

            conceptualEntityExpression.PropertyRef.Storage = columnProperty;
            return true;
        }

        /// <summary>
        /// "&lt;subquery&gt;" and "&lt;partitioned&gt;" act as fragment names in the alias key,
        /// giving each source one alias for its subquery form and one for its partitioned form.
        /// </summary>
        private string GetSubqueryStorageAlias(string subqueryAlias)
        {
            return this.GetFragmentStorageAlias(subqueryAlias, "<subquery>");
        }

        private string GetPartitionedStorageAlias(string entitySourceName)
        {
            return this.GetFragmentStorageAlias(entitySourceName, "<partitioned>");
        }

        /// <summary>
        /// Returns the alias cached for (source, fragment). A source in the derived alias
        /// collection takes the alias of its table with a matching identity, or failing that the
        /// outer map's alias, creating one there if needed; any other source gets a new storage
        /// alias. The result is cached either way.
        /// </summary>
        private string GetFragmentStorageAlias(string entitySourceName, string storageFragment)
        {
            var key = new ConceptualSourceToStorageMappingKey(entitySourceName, storageFragment);
            string alias;
            if (!this.storageEntityAliasMap.TryGetValue(key, out alias))
            {
                if (state.IsInDerivedAliasCollection(entitySourceName))
                {
                    var entity = state.GetEntityFromDerivedCollection(entitySourceName);
                    foreach (var tableAlias in entity.Tables)
                    {
                        if (tableAlias.Table.Identity == storageFragment)
                        {
                            alias = tableAlias.Alias;
                            break;
                        }
                    }

                    // if the alias isn't found in the existing collection, test the ouiter query storage alias map (if we have one)
                    // note that currently we don't support both branches, since that'd require storing some comprehensive alias cache when
                    // handling UNIONs.
                    if (alias == null && this.outerStorageEntityAliasMap != null && !this.outerStorageEntityAliasMap.TryGetValue(key, out alias))
                    {
                        alias = this.state.MakeStorageAlias();
                        this.outerStorageEntityAliasMap.Add(key, alias);
                    }
                }
                else
                {
                    alias = this.state.MakeStorageAlias();
                }

                this.storageEntityAliasMap.Add(key, alias);
            }
            return alias;
        }

        /// <summary>
        /// Memoises generated column aliases per original alias, so repeated requests for one alias
        /// return the same generated name.
        /// </summary>
        private string GetColumnAlias(string key)
        {
            string value;
            if (!this.columnAliasMap.TryGetValue(key, out value))
            {
                value = this.state.MakeColumnAlias();
                this.columnAliasMap.Add(key, value);
            }

            return value;
        }

        /// <summary>
        /// Collects the storage identities of every fragment in every partition of the named
        /// entity, in partition order; duplicates are kept.
        /// </summary>
        private List<string> RetrieveStorageEntityNames(string entity)
        {
            IEntityTypeMapping entityTypeMapping;
            if (!this.schema.GetEntityMapping(entity, out entityTypeMapping))
            {
                return new List<string>();
            }

            var storageEntityNames = new List<string>();
            foreach (var mappingPartition in entityTypeMapping.Partitions)
            {
                storageEntityNames.AddRange(mappingPartition.MappingFragments.Select(x => x.StorageEntityType.Identity));
            }

            return storageEntityNames;
        }
    }
}
