/*
 * Rewrites uncorrelated IN and NOT IN subquery predicates in a SWQL SELECT into left outer joins
 * plus IS NULL / IS NOT NULL checks on the joined column. In the WHERE clause the subquery is
 * queued as a new left join and appended to the FROM clause, which is why WHERE is visited before
 * FROM. In a join's ON clause the joined source is instead wrapped in a new SELECT that left joins
 * the subquery and exposes the match column. Property references to the moved entity are then
 * rewritten across the whole statement. Process repeats with a fresh converter until a pass
 * returns the statement unchanged, so conversions left for a later pass still happen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Data.Query.LogicalQueryPlan;
using ValteMex.Data.Query.Optimizer;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using QualifiedName = ValteMex.Data.SWQL.AST.QualifiedName;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// The ReferenceEquals checks throughout treat a visit that returns the same node instance as
    /// meaning nothing below it was rewritten.
    /// </summary>
    internal class WhereSubqueryToJoinConverter : ParseTreeDuplicator,
                                                  IPreProcessorStep
    {
        /// <summary>
        /// State of the statement currently being processed; nested SELECTs get their own state
        /// from its SubQueries map, keyed by statement tag.
        /// </summary>
        private PreProcessorState _state;
        private readonly IDataProviderCatalog dataProviderCatalog;

        /// <summary>
        /// True only while the WHERE clause is visited, so that IN predicates elsewhere are left
        /// alone unless they sit in an ON clause.
        /// </summary>
        private bool _inWhereClause;
        /// <summary>
        /// The original source of the join whose ON clause is being visited, or null outside an ON
        /// clause.
        /// </summary>
        private SourceExpression _currentJoinSource;
        /// <summary>
        /// The source the current join will use; it starts as the visited source and is replaced
        /// when an IN in the ON clause forces the source to be wrapped.
        /// </summary>
        private SourceExpression _replacementJoinSource;
        /// <summary>
        /// Set while this instance visits its own top-level SELECT, so any SELECT met deeper down
        /// is handed to a new converter with that subquery's state.
        /// </summary>
        private bool _processingSelect;
        /// <summary>
        /// Left joins created from WHERE predicates, keyed by the storage alias of the joined
        /// subquery, waiting to be appended when the FROM clause is visited.
        /// </summary>
        private readonly Dictionary<string, JoinClause> _joinsToAdd = new Dictionary<string, JoinClause>();
        /// <summary>
        /// Maps property references of an entity moved into a wrapping SELECT to expressions that
        /// read the re-exposed column through the original alias.
        /// </summary>
        private readonly Dictionary<PropertyRef, EntityExpression> _propertyRefsRewriteMap = new Dictionary<PropertyRef, EntityExpression>();

        public WhereSubqueryToJoinConverter(IDataProviderCatalog dataProviderCatalog)
        {
            this.dataProviderCatalog = dataProviderCatalog;
        }

        public void CheckPreConditions(SelectStatement processedStatement)
        {
        }

        public SelectStatement Process(SelectStatement statement, PreProcessorState preProcessorState)
        {
            if (statement == null)
                throw new ArgumentNullException("statement");
            if (preProcessorState == null)
                throw new ArgumentNullException("preProcessorState");

            _state = preProcessorState;

            // Statements that can run through pass-through are returned untouched, without any
            // rewriting.
            if (PassThroughEvaluator.CanExecuteUsingPassThrough(dataProviderCatalog, _state, statement))
            {
                return statement;
            }

            var resultStatement = (SelectStatement) statement.Accept(this);
            // No change means no further IN predicates could be converted, which ends the
            // repetition.
            if (ReferenceEquals(statement, resultStatement)) {
                return statement;
            }
            // A fresh instance starts with empty join and rewrite maps and cleared flags, and
            // catches any predicate a single pass could not convert, such as a second IN in the
            // same ON clause.
            return new WhereSubqueryToJoinConverter(dataProviderCatalog).Process(resultStatement, _state);
        }

        public void CheckPostConditions(SelectStatement processedStatement)
        {
        }

        protected override IEnumerable<StatementPiece> GetProcessingOrder()
        {
            return new[] {StatementPiece.Where,
                          // the FROM and SELECT clauses must process after WHERE,
                          // as the WHERE clause may attach a new table to the FROM.
                          StatementPiece.From,
                          StatementPiece.Select,
                          StatementPiece.GroupBy,
                          StatementPiece.OrderBy,
                          StatementPiece.Return,
                          StatementPiece.Union,
                          StatementPiece.With};
        }

        internal override SwqlExpression Visit(SelectStatement statement)
        {
            if (_processingSelect) {
                // Nested subqueries are processed independently with their own state, so their
                // predicates join within the subquery rather than in this statement.
                var newPreProcessorState = _state.SubQueries[statement.Tag];
                var converter = new WhereSubqueryToJoinConverter(dataProviderCatalog);
                return converter.Process(statement, newPreProcessorState);
            }
            _processingSelect = true;
            try {
                var processedStmt = base.Visit(statement);
                // If the select statement was processed and property refs were created that
                // need replacing, we process the whole statement and replace the references.
                if (!ReferenceEquals(processedStmt, statement) && _propertyRefsRewriteMap.Count > 0) {
                    // The rewrite runs over the finished statement because references to a moved
                    // entity can appear in clauses visited before or after the ON clause that
                    // moved it.
                    processedStmt = EntityExpressionRewriter.RewriteExpression(processedStmt, EntityExpressionReplace);
                }

                return processedStmt;
            }
            finally {
                _processingSelect = false;
            }
        }

        private SwqlExpression EntityExpressionReplace(EntityExpression entityExpression)
        {
            // Expressions without a property reference, or whose reference was not remapped, are
            // kept as they are.
            if (entityExpression.PropertyRef == null
                || !_propertyRefsRewriteMap.TryGetValue(entityExpression.PropertyRef, out var result))
            {
                return entityExpression;
            }

            return result;
        }

        internal override SwqlExpression Visit(WhereClause whereClause)
        {
            _inWhereClause = true;
            SwqlExpression retval = base.Visit(whereClause);
            _inWhereClause = false;
            return retval;
        }

        internal override SwqlExpression Visit(JoinClause joinClause)
        {
            // The source is visited before the ON clause, so the ON visit can tell from the
            // replacement source whether it was already changed.
            _replacementJoinSource = joinClause.Source.Accept(this) as SourceExpression;
            _currentJoinSource = joinClause.Source;
            var newOnExpr = joinClause.OnFragment.Accept(this);
            _currentJoinSource = null;
            // A new JoinClause is built when the source was replaced either by its own visit or by
            // an ON-clause conversion.
            if (!ReferenceEquals(joinClause.Source, _replacementJoinSource)
                || !ReferenceEquals(joinClause.OnFragment, newOnExpr)) {
                return new JoinClause(_replacementJoinSource, joinClause.Type, newOnExpr, joinClause.Tag);
            }

            return joinClause;
        }

        internal override SwqlExpression Visit(BinaryExpression binary)
        {
            SelectStatement subquery;
            // Requiring the replacement to still equal the original source allows at most one
            // ON-clause conversion per join per pass; the left operand must refer only to the
            // join's own source so it can be moved into the wrapping SELECT.
            bool withinOnClause = _currentJoinSource != null &&
                                  ReferenceEquals(_replacementJoinSource, _currentJoinSource) &&
                                  IsSingleSourceExpression(_currentJoinSource, binary.Left);
            // Correlated subqueries are skipped, because joining them as a separate source would
            // lose their references to the outer query.
            if ((_inWhereClause || withinOnClause) &&
                (binary.ExpressionKind == ExpressionKind.In || binary.ExpressionKind == ExpressionKind.NotIn) &&
                IsSubquery(binary.Right, out subquery) && 
                IsSelfContainedSubquery(subquery)) {
                // DISTINCT keeps the left join from multiplying outer rows when the subquery
                // returns a value more than once.
                subquery = EnsureSelectDistinct(subquery);
                string nvpName = _state.MakeStorageAlias();
                // Only the first select column is used as the value compared with the left
                // operand.
                var existenceCheckCol = subquery.SelectClause.Columns[0];
                var exprSource = new SourceExpression(subquery, nvpName, null, true);
                EntityExpression leftHandSide;
                // WHERE case: the predicate becomes a null check on the joined column, and the
                // join itself is queued for the FROM clause.
                if (_inWhereClause) {
                    leftHandSide = new EntityExpression(
                        new QualifiedName(nvpName),
                        existenceCheckCol.Alias,
                        existenceCheckCol.ResultType,
                        null,
                        existenceCheckCol.PropertyRef);
                    // Add a join clause with the corresponding select statement to the from clause
                    // to perform a left (outer) join.  If no value is returned from the right side
                    // of the join, it means the our equality condition for the left join wasn't met.
                    var onClause = new BinaryExpression(ExpressionKind.Equal,
                                                        binary.Left,
                                                        leftHandSide,
                                                        false,
                                                        TypeInformation.Boolean);
                    var join = new JoinClause(exprSource, JoinType.Left, onClause);
                    // Each storage alias from MakeStorageAlias keys one pending join.
                    _joinsToAdd.Add(nvpName, join);
                }
                else {
                    // If the check is performed from a join's ON clause, then rewrite the
                    // joined source so that it is moved into its own select statement that is
                    // left joined to the subquery, and just the interposed result column is
                    // used in the check.
                    var rightStorageAlias = _state.MakeStorageAlias();
                    // Name of the column the wrapping SELECT exposes for the match result; the
                    // outer null check reads it through the join source's alias.
                    string joinIdColumnName = _state.GenerateInternalAlias("WhereIn");
                    leftHandSide = new EntityExpression(
                        new QualifiedName(_currentJoinSource.Alias),
                        joinIdColumnName,
                        existenceCheckCol.ResultType,
                        null,
                        existenceCheckCol.PropertyRef);
                    var rightHandSide = new EntityExpression(
                        new QualifiedName(nvpName),
                        existenceCheckCol.Alias,
                        existenceCheckCol.ResultType,
                        null,
                        existenceCheckCol.PropertyRef);
                    string resultSubqName = _state.GenerateInternalAlias("SUB");
                    // The new state belongs to the wrapping SELECT tagged resultSubqName; state
                    // for the sources moved into it is transferred below.
                    PreProcessorState newState = _state.InterposeSubquery(subquery.Tag, resultSubqName);
                    var selectCols = new List<ColumnExpression>();
                    // When the join source is a subquery, its columns are re-exposed under their
                    // own aliases, and its subquery state moves to the wrapping statement. A
                    // source that is neither an entity nor a SELECT exposes only the match column.
                    if (_currentJoinSource.EntityRef == null) {
                        var selectSubqStmt = _currentJoinSource.Expression as SelectStatement;
                        if (selectSubqStmt != null) {
                            foreach (var col in selectSubqStmt.SelectClause.Columns) {
                                var colExpr = new EntityExpression(
                                    new QualifiedName(rightStorageAlias), 
                                    col.Alias, 
                                    col.ResultType,
                                    null,
                                    col.PropertyRef);
                                selectCols.Add(new ColumnExpression(colExpr, "", null, null, col.ResultType));
                            }
                            newState.SubQueries.Add(selectSubqStmt.Tag, _state.SubQueries[selectSubqStmt.Tag]);
                            _state.SubQueries.Remove(selectSubqStmt.Tag);
                        }
                    }
                    else {
                        // For an entity source, each distinct column of the entity is selected
                        // under a new column alias.
                        foreach (var fk in _currentJoinSource.EntityRef.Columns.Distinct()) {
                            var colExpr = new EntityExpression(
                                new QualifiedName(rightStorageAlias),
                                fk.Property.Name,
                                fk.Type,
                                null,
                                fk);
                            string colAlias = _state.MakeColumnAlias();
                            var selectCol = new ColumnExpression(colExpr, colAlias, null, null, fk.Type);
                            selectCols.Add(selectCol);

                            // this PropertyRef may be referenced elsewhere, in which case it should
                            // be re-written to reference the new column of the right-joined table.
                            var replacementExpr = new EntityExpression(
                                new QualifiedName(_currentJoinSource.Alias),
                                colAlias,
                                fk.Type,
                                null,
                                fk);
                            // Later references to this property are redirected to the wrapper's
                            // column through the unchanged outer alias.
                            _propertyRefsRewriteMap.Add(fk, replacementExpr);
                        }
                    }
                    // The match column is the subquery's compared value; it is null for rows of
                    // the inner source that found no match in the left join.
                    selectCols.Add(new ColumnExpression(rightHandSide, joinIdColumnName, rightHandSide.PropertyRef, null, rightHandSide.ResultType));
                    var selectClause = new SelectClause(selectCols);
                    // Inside the wrapper the original source keeps its expression and entity but
                    // gets a new alias, so the outer alias can name the wrapper.
                    var fromSrcNoJoin = new SourceExpression(
                        _currentJoinSource.Expression,
                        rightStorageAlias,
                        null, 
                        true,
                        _currentJoinSource.EntityRef);
                    // The left operand referred to the outer alias, which now names the wrapper,
                    // so inside the wrapper it is re-pointed at the inner alias.
                    var onClause = new BinaryExpression(ExpressionKind.Equal,
                                                      binary.Left.Accept(new SourceReplacer(_currentJoinSource.Alias, rightStorageAlias)),
                                                      rightHandSide,
                                                      false,
                                                      TypeInformation.Boolean);
                    var join = new JoinClause(exprSource, JoinType.Left, onClause);
                    var fromClause = new FromClause(new[] {fromSrcNoJoin}, 
                                                    new[] {join});
                    // Storage registered under the outer alias moves to the wrapping statement's
                    // state, since the source it describes now lives there.
                    if (_state.Storage.ContainsKey(_currentJoinSource.Alias)) {
                        newState.Storage.Add(_currentJoinSource.Alias, _state.Storage[_currentJoinSource.Alias]);
                        _state.Storage.Remove(_currentJoinSource.Alias);
                    }
                    var resultSubquery = new SelectStatement(selectClause, fromClause, tag: resultSubqName);
                    // The wrapper takes over the original alias, so other references to that alias
                    // keep working through the re-exposed columns.
                    _replacementJoinSource = new SourceExpression(resultSubquery, _currentJoinSource.Alias, null);
                }
                // IN without Negate gives true ^ false = true, so IS NOT NULL; NOT IN without
                // Negate, or IN with Negate, gives IS NULL, meaning no matching row was joined.
                UnaryOperator nullCheck = (binary.ExpressionKind == ExpressionKind.In) ^ binary.Negate
                    ? UnaryOperator.IsNotNull
                    : UnaryOperator.IsNull;
                return new UnaryExpression(nullCheck, leftHandSide, TypeInformation.Boolean);
            }
            return base.Visit(binary);
        }

        /// <summary>
        /// A subquery is self-contained when every entity its property references belong to is one
        /// of its own sources.
        /// </summary>
        private static bool IsSelfContainedSubquery(SelectStatement query)
        {
            var refFinder = new ExternalEntityReferenceFinder();
            query.Accept(refFinder);
            return !refFinder.ExternalReferences.Any();
        }

        /// <summary>
        /// True when every entity alias in the expression is the given source's alias or a source
        /// declared inside the expression.
        /// </summary>
        private static bool IsSingleSourceExpression(SourceExpression source, SwqlExpression expr) {
            var refFinder = new ExternalEntityAliasFinder();
            refFinder.AddInternalSource(source);
            expr.Accept(refFinder);
            return !refFinder.ExternalReferences.Any();
        }

        private SelectStatement EnsureSelectDistinct(SelectStatement query)
        {
            if (query.SelectClause.Distinct)
                return query;
            // Adding DISTINCT alongside TOP could change which rows TOP keeps, so the query is
            // wrapped and DISTINCT is applied to its first column outside.
            if (query.SelectClause.TopDefined) {
                string subqAlias = _state.MakeStorageAlias();
                _state.InterposeSubquery(query.Tag, subqAlias);
                var selCol = query.SelectClause.Columns[0];
                var entExpr = new EntityExpression(new QualifiedName(subqAlias), selCol.Alias, selCol.ResultType, null, selCol.PropertyRef);
                var selectCol = new ColumnExpression(entExpr, selCol.Alias, selCol.PropertyRef, null, selCol.ResultType);
                var selectClause = new SelectClause(true, new[] { selectCol });
                var source = new SourceExpression(query, subqAlias, null);
                var fromClause = new FromClause(new[] { source });
                return new SelectStatement(selectClause, fromClause, tag: subqAlias);
            }
            // Without TOP, the same statement is copied with a DISTINCT select clause over the
            // same columns.
            return new SelectStatement(query, new SelectClause(true, query.SelectClause.Columns));
        }

        private static bool IsSubquery(SwqlExpression expr, out SelectStatement subquery)
        {
            // For a parenthesized list only the first element is examined; an empty list yields
            // null and so is not a subquery.
            var exprList = expr as ExpressionListExpression;
            if (exprList != null) {
                expr = exprList.Expressions.FirstOrDefault();
            }
            subquery = expr as SelectStatement;
            return subquery != null;
        }

        internal override SwqlExpression Visit(FromClause fromClause)
        {
            var retFromClause = (FromClause) base.Visit(fromClause);
            if (!_joinsToAdd.Any()) {
                return retFromClause;
            }
            // Pending joins are appended after the existing joins, so the sources their ON clauses
            // use are already introduced.
            return new FromClause(retFromClause.Sources, retFromClause.Joins.Concat(_joinsToAdd.Values));
        }

        /// <summary>
        /// Copies an expression tree, changing the entity qualifier of every entity expression
        /// whose entity name equals the search name and leaving the others unchanged.
        /// </summary>
        internal class SourceReplacer : ParseTreeDuplicator
        {
            private readonly string _find;
            private readonly string _replaceWith;
            public SourceReplacer(string find, string replaceWith)
            {
                _find = find;
                _replaceWith = replaceWith;
            }

            internal override SwqlExpression Visit(EntityExpression expr)
            {
                // The entity name is matched with string equality, so the comparison is
                // case-sensitive.
                if (expr.Entity.Equals(_find))
                    return new EntityExpression(
                        new QualifiedName(_replaceWith),
                        expr.Member,
                        expr.ResultType,
                        expr.ProcessingState,
                        expr.PropertyRef);
                else
                    return expr;
            }
        }

        /// <summary>
        /// Collects the entities declared as sources inside a query and the parent entities of the
        /// properties it reads; ExternalReferences is the second set minus the first.
        /// </summary>
        private class ExternalEntityReferenceFinder : DefaultSwqlExpressionVisitor
        {
            private readonly ISet<EntityRef> _internalEntityRefs = new HashSet<EntityRef>();
            private readonly ISet<EntityRef> _referencedEntityRefs = new HashSet<EntityRef>();

            public IEnumerable<EntityRef> ExternalReferences => _referencedEntityRefs.Except(_internalEntityRefs);

            /// <summary>
            /// Expressions whose property has no parent entity are not counted as references.
            /// </summary>
            internal override void Visit(EntityExpression entityExpression)
            {
                if (entityExpression.PropertyRef?.Parent != null) {
                    _referencedEntityRefs.Add(entityExpression.PropertyRef.Parent);
                }
            }

            /// <summary>
            /// The source is added before its children are visited, so references in nested parts
            /// to this entity count as internal.
            /// </summary>
            internal override void Visit(SourceExpression source)
            {
                _internalEntityRefs.Add(source.EntityRef);
                base.Visit(source);
            }
        }

        /// <summary>
        /// Alias-based counterpart of the reference finder: entity names used by expressions, minus
        /// aliases of sources added up front or found inside the visited expression.
        /// </summary>
        private class ExternalEntityAliasFinder : DefaultSwqlExpressionVisitor
        {
            private readonly ISet<string> _internalEntityRefs = new HashSet<string>();
            private readonly ISet<string> _referencedEntityRefs = new HashSet<string>();

            public void AddInternalSource(SourceExpression source) {
                _internalEntityRefs.Add(source.Alias);
            }

            public IEnumerable<string> ExternalReferences {
                get { return _referencedEntityRefs.Except(_internalEntityRefs); }
            }

            internal override void Visit(EntityExpression entityExpression) {
                _referencedEntityRefs.Add(entityExpression.Entity);
            }

            internal override void Visit(SourceExpression source) {
                AddInternalSource(source);
                base.Visit(source);
            }
        }
    }
}
