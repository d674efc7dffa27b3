/*
 * Removes select columns of a subquery that the enclosing query does not reference, and removes
 * the same positions from that subquery's union operands. The outermost statement is only walked.
 * Each nested select statement is handed to a new instance, which gets the enclosing statement and
 * the alias the nested select has in that statement's FROM clause when it is a source there. That
 * instance first runs QueryColumnRemover, which drops unreferenced columns and records their
 * ordinals in a shared list. It then visits its union clauses, where UnionColumnRemover drops
 * those ordinals from each operand; if an operand cannot be pruned, the original statement is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Query.Processor.PrePostConditions;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// Preprocessor step that removes unused columns from subqueries.
    /// </summary>
    internal class SubquerySelectClausePruning : ParseTreeDuplicator, IPreProcessorStep
    {
        /// <summary>
        /// Both are null for the outermost statement and for a subquery that is not a FROM source,
        /// and then no columns are removed at this level.
        /// </summary>
        private readonly SelectStatement outerQuery;
        private readonly string outerQuerySourceAlias;
        /// <summary>
        /// Ordinals, in the original select list, of the removed columns; QueryColumnRemover fills
        /// it and the union handling reads it afterwards.
        /// </summary>
        private readonly List<int> columnOrdinalsToRemoveFromUnions = new List<int>();

        private PreProcessorState state;
        private SelectStatement currentStatement;
        private string currentSourceAlias;
        /// <summary>
        /// Set once a union operand cannot lose the recorded columns, so that the statement comes
        /// back as it was before pruning.
        /// </summary>
        private bool unionPreventsElimination;

        public SubquerySelectClausePruning()
            : this(outerQuery: null, outerQuerySourceAlias: null)
        {
        }

        internal SubquerySelectClausePruning(SelectStatement outerQuery, string outerQuerySourceAlias)
        {
            this.outerQuery = outerQuery;
            this.outerQuerySourceAlias = outerQuerySourceAlias;
        }

        public void CheckPreConditions(SelectStatement processedStatement)
        {
            // Requires every entity expression to carry a storage property ref.
            processedStatement.Accept(new AllEntityExpressionsHaveStoragePropertyRefs());
        }

        public SelectStatement Process(SelectStatement statement, PreProcessorState preProcessorState)
        {
            ArgumentCheck.NotNull(preProcessorState, "preProcessorState");

            state = preProcessorState;

            return (SelectStatement) statement.Accept(this);
        }

        public void CheckPostConditions(SelectStatement processedStatement)
        {
        }

        internal override SwqlExpression Visit(SelectStatement statement)
        {
            SwqlExpression result;

            var newSelectStatement = statement;

            // A null currentStatement means this is the statement the instance was started on; any
            // select met while walking it is a subquery.
            if (currentStatement == null)
            {
                if (outerQuery != null)
                {
                    var columnRemover = new QueryColumnRemover(outerQuery, outerQuerySourceAlias, columnOrdinalsToRemoveFromUnions);
                    // Column removal runs before base.Visit so that the ordinal list is complete
                    // when the union clauses are reached.
                    newSelectStatement = (SelectStatement) newSelectStatement.Accept(columnRemover);
                }

                currentStatement = newSelectStatement;
                try
                {
                    var baseResult = base.Visit(newSelectStatement);
                    // The untouched input is returned rather than newSelectStatement, which undoes
                    // the column removal as well.
                    result = unionPreventsElimination ? statement : baseResult;
                }
                finally
                {
                    currentStatement = null;
                }
            }
            else
            {
                var subQueryState = state.SubQueries[statement.Tag];

                // Each subquery gets its own state, found by its tag, and a fresh instance. A
                // subquery reached outside a FROM source is not pruned itself, but its own
                // subqueries still are.
                result = (currentSourceAlias == null ? new SubquerySelectClausePruning() : new SubquerySelectClausePruning(currentStatement, currentSourceAlias)).Process(statement, subQueryState);
            }

            return result;
        }

        internal override SwqlExpression Visit(SourceExpression source)
        {
            // Lets a nested select know which alias the enclosing query uses for it. The alias is
            // cleared afterwards so that subqueries in other clauses are not matched against a
            // stale alias.
            currentSourceAlias = source.Alias;
            try
            {
                return base.Visit(source);
            }
            finally
            {
                currentSourceAlias = null;
            }
        }
        
        // Removed columns are also removed from union operands. A distinct union prevents elimination.
        internal override SwqlExpression Visit(UnionClause unionClause)
        {
            // Runs only when columns were removed and no earlier operand has blocked removal.
            // Removal is not applied to a distinct union.
            if (columnOrdinalsToRemoveFromUnions.Any() && !unionPreventsElimination)
            {
                if (unionClause.IsDistinct)
                {
                    unionPreventsElimination = true;
                }
                else
                {
                    var newOperand = (SelectStatement)UnionColumnRemover.Process(unionClause.Select, columnOrdinalsToRemoveFromUnions);

                    // Getting the same operand object back means UnionColumnRemover left it
                    // unchanged because a union inside it blocked removal.
                    if (ReferenceEquals(newOperand, unionClause.Select))
                    {
                        unionPreventsElimination = true;
                    }
                    else
                    {
                        unionClause = new UnionClause(newOperand, unionClause.IsDistinct);
                    }
                }
            }

            return base.Visit(unionClause);
        }

        /// <summary>
        /// Drops columns of a subquery's outermost select that the outer query never reads, and
        /// appends each dropped column's ordinal to the shared list.
        /// </summary>
        private class QueryColumnRemover : ParseTreeDuplicator
        {
            private readonly SelectStatement outerQuery;
            private readonly string outerQuerySourceAlias;
            private readonly List<int> columnOrdinalsToRemoveFromUnions;

            private SelectStatement currentStatement;
            private SelectClause currentSelectClause;

            public QueryColumnRemover(SelectStatement outerQuery, string outerQuerySourceAlias, List<int> columnOrdinalsToRemoveFromUnions)
            {
                this.outerQuery = outerQuery;
                this.outerQuerySourceAlias = outerQuerySourceAlias;
                this.columnOrdinalsToRemoveFromUnions = columnOrdinalsToRemoveFromUnions;
            }

            internal override SwqlExpression Visit(SelectStatement statement)
            {
                if (currentStatement != null)
                {
                    // We only want columns in the outermost select statement.
                    return statement;
                }

                currentStatement = statement;
                try
                {
                    return base.Visit(statement);
                }
                finally
                {
                    currentStatement = null;
                }
            }

            /// <summary>
            /// Only the select clause piece is processed.
            /// </summary>
            protected override IEnumerable<StatementPiece> GetProcessingOrder()
            {
                yield return StatementPiece.Select;
            }

            internal override SwqlExpression Visit(SelectClause select)
            {
                currentSelectClause = select;
                try
                {
                    var newSelect = (SelectClause)base.Visit(select);
                    // At least one column must remain. If every column was dropped, the first
                    // original column is put back and ordinal 0 is taken off the list so union
                    // operands keep theirs too; for example, with columns a and b both unused, the
                    // list goes from 0,1 to just 1.
                    if (!newSelect.Columns.Any())
                    {
                        newSelect = new SelectClause(@select.Top, @select.Distinct, columns: new[] { @select.Columns[0] });
                        columnOrdinalsToRemoveFromUnions.Remove(0);
                    }
                    return newSelect;
                }
                finally
                {
                    currentSelectClause = null;
                }
            }

            internal override SwqlExpression Visit(ColumnExpression column)
            {
                // A column stays if the outer query reads alias.column or the subquery's own ORDER
                // BY uses its alias. For example, with FROM (SELECT x AS a, y AS b ...) s and only
                // s.a read outside, b at ordinal 1 is dropped.
                if (!MemberReferenceFinder.IsReferenced(outerQuerySourceAlias, column.Alias, outerQuery)
                    && !ColumnIsReferencedInOrderBy(column))
                {
                    // Columns are dropped only when none of this statement's unions is distinct.
                    if (currentStatement.Unions.Count == 0 || currentStatement.Unions.All(x => !x.IsDistinct))
                    {
                        // IndexOf searches the original clause, so recorded ordinals are positions
                        // before any removal.
                        columnOrdinalsToRemoveFromUnions.Add(currentSelectClause.Columns.IndexOf(column));
                        return null;
                    }
                }

                return column;
            }

            private bool ColumnIsReferencedInOrderBy(ColumnExpression column)
            {
                // With an empty entity name, only unqualified references, or those whose full name
                // is empty, match, which is the form of an ORDER BY that names a select alias.
                return currentStatement.OrderBy.Columns.Any(orderByColumn => MemberReferenceFinder.IsReferenced(string.Empty, column.Alias, orderByColumn));
            }
        }

        /// <summary>
        /// Drops the given ordinals from one union operand's select list and, recursively, from the
        /// operands of its own unions. It leaves that operand's FROM clause and the selects nested
        /// in it unchanged.
        /// </summary>
        private class UnionColumnRemover : ParseTreeDuplicator
        {
            private readonly List<int> columnOrdinalsToRemove;
            private readonly SelectStatement targetStatement;
            private bool unionPreventsElimination;

            private UnionColumnRemover(SelectStatement selectStatement, List<int> columnOrdinalsToRemove)
            {
                this.columnOrdinalsToRemove = columnOrdinalsToRemove;
                this.targetStatement = selectStatement ;
            }

            public static SwqlExpression Process(SelectStatement expression, List<int> columnOrdinalsToRemove)
            {
                if (expression == null)
                {
                    throw new ArgumentNullException("expression");
                }

                if (columnOrdinalsToRemove == null)
                {
                    throw new ArgumentNullException("columnOrdinalsToRemove");
                }

                return expression.Accept(new UnionColumnRemover(expression, columnOrdinalsToRemove));
            }

            // do not visit from clause
            internal override SwqlExpression Visit(FromClause from)
            {
                return from;
            }

            internal override SwqlExpression Visit(SelectStatement selectStatement)
            {
                // Only the operand passed to Process is rewritten; other selects reached inside it
                // are returned as they are.
                if (!ReferenceEquals(selectStatement, targetStatement))
                {
                    return selectStatement;
                }

                var result = base.Visit(selectStatement);

                // Handing back the input object is the signal that callers test with
                // ReferenceEquals to stop pruning.
                return unionPreventsElimination ? selectStatement : result;
            }

            internal override SwqlExpression Visit(SelectClause select)
            {
                // Operands are filtered by position in their own list, because union operands line
                // up by ordinal, not by alias.
                var remainingColumns = select.Columns
                    .Where((c, i) => !columnOrdinalsToRemove.Contains(i));

                return new SelectClause(select.Top, select.Distinct, remainingColumns);
            }

            internal override SwqlExpression Visit(OrderByColumn sortColumn)
            {
                // An ORDER BY that names a removed column by its unqualified alias would refer to
                // nothing after removal, so it is rewritten to sort by that column's expression.
                if (sortColumn.Expression.ExpressionKind == ExpressionKind.Entity)
                {
                    var entityRef = (EntityExpression)sortColumn.Expression;

                    ColumnExpression column;

                    if (!entityRef.EntityDefined && targetStatement.SelectClause.GetItemWithAlias(entityRef.Member, out column))
                    {
                        var ordinal = targetStatement.SelectClause.Columns.IndexOf(column);

                        if (columnOrdinalsToRemove.Contains(ordinal))
                        {
                            return new OrderByColumn(column.Expression, sortColumn.SortDirection);
                        }
                    }
                }

                return base.Visit(sortColumn);
            }

            internal override SwqlExpression Visit(UnionClause unionClause)
            {
                // The same rules as the outer union handling apply to unions chained under this
                // operand. A blocked nested union makes this operand come back unchanged, which in
                // turn blocks the caller.
                if (columnOrdinalsToRemove.Any() && !unionPreventsElimination)
                {
                    if (unionClause.IsDistinct)
                    {
                        unionPreventsElimination = true;
                    }
                    else
                    {
                        var newOperand = (SelectStatement)Process(unionClause.Select, columnOrdinalsToRemove);

                        if (ReferenceEquals(newOperand, unionClause.Select))
                        {
                            unionPreventsElimination = true;
                        }
                        else
                        {
                            unionClause = new UnionClause(newOperand, unionClause.IsDistinct);
                        }
                    }
                }

                return base.Visit(unionClause);
            }
        }

        /// <summary>
        /// Walks an expression and records whether any entity expression has the wanted member and
        /// is either unqualified or qualified by the given entity name. Both names are compared
        /// exactly, with case counting.
        /// </summary>
        private class MemberReferenceFinder : DefaultSwqlExpressionVisitor
        {
            private readonly string entity;
            private readonly string member;
            private bool isReferenced;

            private MemberReferenceFinder(string entity, string member)
            {
                this.entity = entity;
                this.member = member;
            }

            /// <summary>
            /// This visitor basically looks for <paramref name="expression"/> containing a entity expression with specified entity and member.
            /// </summary>
            /// <param name="entity">Source alias of the entity we are looking for. Unqualified entities always match.</param>
            /// <param name="member">Member of the entity we are looking for.</param>
            /// <param name="expression">Expression to search for references to <paramref name="member"/> in <paramref name="entity"/>.</param>
            /// <returns><c>true</c> if <paramref name="member"/> is referenced <paramref name="entity"/>; <c>false</c> otherwise.</returns>
            public static bool IsReferenced(string entity, string member, SwqlExpression expression)
            {
                if (entity == null)
                {
                    throw new ArgumentNullException("entity");
                }

                if (member == null)
                {
                    throw new ArgumentNullException("member");
                }

                if (expression == null)
                {
                    throw new ArgumentNullException("expression");
                }

                var memberReferenceFinder = new MemberReferenceFinder(entity, member);

                expression.Accept(memberReferenceFinder);

                return memberReferenceFinder.isReferenced;
            }

            internal override void Visit(EntityExpression entityExpression)
            {
                if (!entityExpression.EntityDefined || (entityExpression.QualifiedEntity.FullName == entity))
                {
                    if (entityExpression.Member == this.member)
                    {
                        isReferenced = true;
                    }
                }
            }
        }
    }
}
