/*
 * Rebuilds an SWQL syntax tree node by node and strips resolved type and binding data along the
 * way. Each Visit overload sends the node's children through InnerVisitor and compares what comes
 * back by reference. If every child is the same object and the node carries no result type or
 * property, entity or navigation reference, the original node is returned. Otherwise a new node is
 * built from the visited children, with a default result type and no references. InnerVisitor is
 * this instance by default, so the walk recurses. A supplied visitor gets every child call instead
 * and can replace nodes, and any replacement makes each ancestor up to the QueryExpr be rebuilt.
 */
using System;
using System.Collections.Generic;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Swql
{
    /// <summary>
    /// Apart from InnerVisitor the class has no fields, so one instance can be reused across
    /// queries. Derived classes change the walk by overriding single Visit overloads or
    /// GetProcessingOrder.
    /// </summary>
    internal class ParseTreeDuplicatorNoState : DefaultSwqlExpressionVisitorOfT<SwqlExpression>
    {
        /// <summary>
        /// Names the parts of a SelectStatement so that GetProcessingOrder can choose the order in
        /// which Visit(SelectStatement) sends them to InnerVisitor. The order of the values here
        /// has no effect on processing.
        /// </summary>
        protected enum StatementPiece
        {
            Select,
            From,
            Where,
            GroupBy,
            OrderBy,
            Return,
            Union,
            With
        }

        /// <summary>
        /// Receives every child Accept call. When it is this instance, overrides in a derived class
        /// apply at every depth of the tree.
        /// </summary>
        protected ISwqlExpressionVisitorOfT<SwqlExpression> InnerVisitor { get; }

        /// <summary>
        /// Self-recursive form: children are visited by this same object.
        /// </summary>
        public ParseTreeDuplicatorNoState()
        {
            InnerVisitor = this;
        }

        /// <summary>
        /// Delegating form: children go to the given visitor, which may hand them back to this
        /// class. A null argument is rejected at once rather than failing at the first Accept.
        /// </summary>
        public ParseTreeDuplicatorNoState(ISwqlExpressionVisitorOfT<SwqlExpression> innerVisitor)
        {
            InnerVisitor = innerVisitor ?? throw new ArgumentNullException("innerVisitor");
        }

        /// <summary>
        /// Each statement is visited in its original order. A result that is not a SelectStatement
        /// is added as null and counts as a change, since null differs from the original.
        /// </summary>
        internal override SwqlExpression Visit(QueryExpr query)
        {
            List<SelectStatement> newStatements = new List<SelectStatement>();

            bool statementsChanged = false;
            foreach (var statement in query.SelectStatements)
            {
                var newStatement = statement.Accept(InnerVisitor) as SelectStatement;
                statementsChanged |= (statement != newStatement);

                newStatements.Add(newStatement);
            }

            // No changes.. just return the original
            if (!statementsChanged)
                return query;

            // objects changed. Return new ones
            return new QueryExpr(newStatements);
        }

        /// <summary>
        /// By default From comes before Select, even though Select is listed first in the enum. An
        /// override may reorder or omit pieces. An omitted piece keeps the statement's own clause
        /// and is never visited.
        /// </summary>
        protected virtual IEnumerable<StatementPiece> GetProcessingOrder()
        {
            return new
                [] { StatementPiece.From, StatementPiece.Select, StatementPiece.Where, StatementPiece.GroupBy, StatementPiece.OrderBy, StatementPiece.Return, StatementPiece.Union, StatementPiece.With };
        }

        /// <summary>
        /// Each piece visits the clause held by the original statement, not the result of an
        /// earlier piece. The order therefore only changes the sequence of InnerVisitor calls, not
        /// which input a piece receives.
        /// </summary>
        internal override SwqlExpression Visit(SelectStatement statement)
        {
            bool statementChanged = false;

            FromClause fromClause = statement.FromClause;
            SelectClause selectClause = statement.SelectClause;
            WhereClause whereClause = statement.WhereClause;
            GroupByClause groupBy = statement.GroupBy;
            OrderByClause orderByClause = statement.OrderBy;
            ReturnClause returnClause = statement.Return;
            IEnumerable<UnionClause> unionsEnumerable = statement.Unions;
            IEnumerable<WithClause> withsEnumerable = statement.Withs;

            // A value outside the eight enum members, for example one cast from an integer by an
            // override, reaches the default branch and throws.
            foreach (StatementPiece part in GetProcessingOrder())
            {
                switch (part)
                {
                    case StatementPiece.From:
                        // FromClause and SelectClause are visited without a null check, so a
                        // statement missing either one throws NullReferenceException here.
                        fromClause = statement.FromClause.Accept(InnerVisitor) as FromClause;
                        statementChanged |= (statement.FromClause != fromClause);
                        break;

                    case StatementPiece.Select:
                        selectClause = statement.SelectClause.Accept(InnerVisitor) as SelectClause;
                        statementChanged |= (statement.SelectClause != selectClause);
                        break;

                    case StatementPiece.Where:
                        // When the clause is absent, the local stays null, the comparison is null
                        // against null, and no change is recorded. The same pattern applies to
                        // GroupBy, OrderBy and Return.
                        if (statement.WhereClause != null)
                            whereClause = statement.WhereClause.Accept(InnerVisitor) as WhereClause;
                        statementChanged |= (statement.WhereClause != whereClause);
                        break;

                    case StatementPiece.GroupBy:
                        if (statement.GroupBy != null)
                            groupBy = statement.GroupBy.Accept(InnerVisitor) as GroupByClause;
                        statementChanged |= (statement.GroupBy != groupBy);
                        break;

                    case StatementPiece.OrderBy:
                        if (statement.OrderBy != null)
                            orderByClause = statement.OrderBy.Accept(InnerVisitor) as OrderByClause;
                        statementChanged |= (statement.OrderBy != orderByClause);
                        break;

                    case StatementPiece.Return:
                        if (statement.Return != null)
                            returnClause = statement.Return.Accept(InnerVisitor) as ReturnClause;
                        statementChanged |= (statement.Return != returnClause);
                        break;

                    case StatementPiece.Union:
                        // When Unions is null, unionsEnumerable keeps that null and is passed on
                        // unchanged to the new statement.
                        if (statement.Unions != null)
                        {
                            List<UnionClause> newUnions = new List<UnionClause>();
                            foreach (var union in statement.Unions)
                            {
                                var newUnion = union.Accept(InnerVisitor);
                                // A null result drops that union from the list. Because null
                                // differs from the original union, the drop also marks the
                                // statement as changed, so it gets rebuilt.
                                if (newUnion != null)
                                    newUnions.Add(newUnion as UnionClause);

                                statementChanged |= (union != newUnion);
                            }

                            unionsEnumerable = newUnions;
                        }

                        break;

                    case StatementPiece.With:
                        if (statement.Withs != null)
                        {
                            List<WithClause> newWiths = new List<WithClause>();
                            foreach (var with in statement.Withs)
                            {
                                var withExpr = with.Accept(InnerVisitor);
                                // As with unions, a WITH clause visited to null is removed and
                                // forces a rebuild.
                                if (withExpr != null)
                                    newWiths.Add(withExpr as WithClause);

                                statementChanged |= (with != withExpr);
                            }

                            withsEnumerable = newWiths;
                        }

                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            if (!statementChanged)
                return statement;

            // Tag is carried over from the original, since it is not part of any visited clause.
            return new SelectStatement(selectClause, fromClause, whereClause, groupBy, orderByClause, unionsEnumerable, withsEnumerable, returnClause, statement.Tag);
        }

        internal override SwqlExpression Visit(SelectClause select)
        {
            bool expressionChanged = false;

            TopExpression newTop = null;
            // Without TOP, newTop stays null, and the clause counts as unchanged only if
            // select.Top is null as well.
            if (select.TopDefined)
            {
                newTop = select.Top.Accept(InnerVisitor) as TopExpression;
            }
            expressionChanged |= (select.Top != newTop);

            var newColumns = new List<ColumnExpression>();
            foreach (var column in select.Columns)
            {
                var newColumn = column.Accept(InnerVisitor) as ColumnExpression;
                // Columns visited to null are dropped, and the drop alone forces a new
                // SelectClause. Distinct is copied unchanged.
                if (newColumn != null)
                    newColumns.Add(newColumn);

                expressionChanged |= (column != newColumn);
            }

            if (!expressionChanged)
                return select;

            return new SelectClause(newTop, select.Distinct, newColumns);
        }

        internal override SwqlExpression Visit(FromClause from)
        {
            bool sourceChanged = false;

            List<SourceExpression> newSources = new List<SourceExpression>();
            // Unlike the select columns, sources and joins that come back null are still added, so
            // the list lengths always match the originals.
            foreach (var source in from.Sources)
            {
                var newSource = source.Accept(InnerVisitor) as SourceExpression;
                newSources.Add(newSource);

                sourceChanged |= (source != newSource);
            }

            // Recreate our Intermediate Joins
            var newJoins = new List<JoinClause>();
            foreach (var join in from.Joins)
            {
                var newJoin = join.Accept(InnerVisitor) as JoinClause;
                newJoins.Add(newJoin);

                sourceChanged |= (join != newJoin);
            }

            if (!sourceChanged)
                return from;

            return new FromClause(newSources, newJoins);
        }

        internal override SwqlExpression Visit(WhereClause where)
        {
            SwqlExpression newWhere = null;
            // An empty WHERE gives null on both sides of the comparison, so the original clause is
            // returned.
            if (where.Expression != null)
                newWhere = where.Expression.Accept(InnerVisitor);

            if (newWhere != where.Expression)
                return new WhereClause(newWhere);

            return where;
        }

        internal override SwqlExpression Visit(OrderByClause orderBy)
        {
            var newOrderByColumns = new List<OrderByColumn>();

            bool columnChanged = false;
            foreach (var column in orderBy.Columns)
            {
                var visitedColumn = column.Accept(InnerVisitor) as OrderByColumn;
                newOrderByColumns.Add(visitedColumn);

                columnChanged |= (column != visitedColumn);
            }

            // The row window is optional. The two return paths differ only in whether the new
            // clause gets the window, so a clause without one is never given one.
            if (orderBy.RowWindow != null)
            {
                var sortEntityClause = orderBy.RowWindow.Accept(InnerVisitor) as WithRowWindowClause;
                columnChanged |= (orderBy.RowWindow != sortEntityClause);

                if (!columnChanged)
                    return orderBy;

                return new OrderByClause(newOrderByColumns, sortEntityClause);
            }

            if (!columnChanged)
                return orderBy;

            return new OrderByClause(newOrderByColumns);
        }

        internal override SwqlExpression Visit(GroupByClause groupByClause)
        {
            var expressionChanged = false;

            // Groupings visited to null are dropped and force a rebuild, the same way as select
            // columns.
            List<GroupingSet> newGroupings = new List<GroupingSet>(groupByClause.GroupingSets.Count);
            foreach (var group in groupByClause.GroupingSets)
            {
                var newGroup = group.Accept(InnerVisitor) as GroupingSet;
                if (newGroup != null)
                    newGroupings.Add(newGroup);

                expressionChanged |= (group != newGroup);
            }

            // Having is visited without a null check, so a GroupByClause must always hold a
            // HavingExpression object. An empty HAVING is shown by IsDefined, not by null.
            var newHaving = groupByClause.Having.Accept(InnerVisitor) as HavingExpression;
            expressionChanged |= (groupByClause.Having != newHaving);

            if (!expressionChanged)
                return groupByClause;

            return new GroupByClause(newGroupings, newHaving);
        }

        internal override SwqlExpression Visit(GroupingSet groupingSet)
        {
            var expressionChanged = false;
            List<SwqlExpression> newExpressions = new List<SwqlExpression>(groupingSet.Expressions.Count);
            foreach (var expression in groupingSet.Expressions)
            {
                var newExpression = expression.Accept(InnerVisitor);

                newExpressions.Add(newExpression);
                expressionChanged |= (expression != newExpression);
            }

            if (!expressionChanged)
                return groupingSet;

            return new GroupingSet(newExpressions);
        }

        internal override SwqlExpression Visit(ColumnExpression column)
        {
            var newExpression = column.Expression.Accept(InnerVisitor);
            // A column is kept only if its expression is unchanged, PropertyRef is null and
            // ResultType is default. For example, a column whose expression is unchanged but whose
            // PropertyRef is set is still rebuilt, because PropertyRef is not passed to the new
            // column.
            if ((column.Expression == newExpression) && (column.PropertyRef == null) && (column.ResultType == default(TypeInformation)))
                return column;

            // The alias is copied only when AliasDefined is true. XmlPath and ProcessingState are
            // copied, and the result type is reset.
            return new ColumnExpression(newExpression, column.AliasDefined ? column.Alias : null, null, column.XmlPath, default(TypeInformation),
                                        column.ProcessingState);
        }

        internal override SwqlExpression Visit(OrderByColumn sortColumn)
        {
            var visited = sortColumn.Expression.Accept(InnerVisitor);
            if (sortColumn.Expression == visited)
                return sortColumn;

            return new OrderByColumn(visited, sortColumn.SortDirection);
        }

        internal override SwqlExpression Visit(UnaryExpression unary)
        {
            var newExp = unary.Expression.Accept(InnerVisitor);

            // A non-default ResultType forces a rebuild even when the operand is unchanged, so the
            // copy carries no type.
            if ((unary.Expression != newExp) || (unary.ResultType != default(TypeInformation)))
                return new UnaryExpression(unary.Operator, newExp, default(TypeInformation));

            return unary;
        }

        internal override SwqlExpression Visit(BinaryExpression binary)
        {
            var newLeft = binary.Left.Accept(InnerVisitor);
            var newRight = binary.Right.Accept(InnerVisitor);


            // For example, a comparison whose Left and Right come back as the same objects but
            // whose ResultType is set is rebuilt with the same kind, children and Negate, and a
            // default type.
            if ((binary.Left != newLeft) || (binary.Right != newRight) || (binary.ResultType != default(TypeInformation)))
                return new BinaryExpression(binary.ExpressionKind, newLeft, newRight, binary.Negate, default(TypeInformation));

            return binary;
        }

        /// <summary>
        /// Fallback for node types without their own overload. It throws NotSupportedException
        /// naming the node's runtime type instead of copying it silently.
        /// </summary>
        internal override SwqlExpression Visit(SwqlExpression inExp)
        {
            throw new NotSupportedException(String.Format("Visit is not implemented for the declaring type {0}", inExp.GetType().FullName));
        }

        internal override SwqlExpression Visit(FunctionCallExpression function)
        {
            bool changed = false;
            var newParams = new List<SwqlExpression>();
            foreach (var param in function.Parameters)
            {
                var newParam = param.Accept(InnerVisitor);
                newParams.Add(newParam);

                changed |= (param != newParam);
            }

            // Parameters are kept in order, including any nulls. A set ResultType alone is enough
            // to force a new call node.
            if ((changed) || (function.ResultType != default(TypeInformation)))
                return new FunctionCallExpression(function.FunctionName, newParams, default(TypeInformation));

            return function;
        }

        internal override SwqlExpression Visit(SourceExpression source)
        {
            List<ParameterValueExpression> newArguments = null;
            bool changed = false;

            // When Arguments is null, newArguments stays null and the rebuilt source also has no
            // argument list.
            if (source.Arguments != null)
            {
                newArguments = new List<ParameterValueExpression>(source.Arguments.Count);
                foreach (var argument in source.Arguments)
                {
                    var newArgument = argument.Accept(InnerVisitor) as ParameterValueExpression;

                    newArguments.Add(newArgument);
                    changed |= (argument != newArgument);
                }
            }

            var newExpression = source.Expression.Accept(InnerVisitor);
            changed |= (source.Expression != newExpression);

            // A resolved EntityRef always forces a rebuild, and the new source is given null in
            // that position. The alias is kept only when defined, and BaseEntityExpansionRequired
            // is copied.
            changed |= (source.EntityRef != null);

            if (!changed)
                return source;

            return new SourceExpression(newExpression, source.AliasDefined ? source.Alias : null, newArguments,
                                        source.BaseEntityExpansionRequired, null);
        }

        internal override SwqlExpression Visit(ConstantExpression literal)
        {
            // A constant whose inferred type differs from its result type is recreated through
            // ConstantExpression.Make from its declared Type and Value.
            if (literal.InferredType != literal.ResultType)
                return ConstantExpression.Make(literal.Type, literal.Value);

            return literal;
        }

        internal override SwqlExpression Visit(EntityExpression entityExpression)
        {
            // An entity reference is kept only if it has no resolved property, no navigation
            // property and no result type. Otherwise only QualifiedEntity and Member are copied.
            if ((entityExpression.PropertyRef == null) && (entityExpression.NavigationPropertyRef == null) &&
                (entityExpression.ResultType == default(TypeInformation)))
                return entityExpression;

            return new EntityExpression(entityExpression.QualifiedEntity, entityExpression.Member, default(TypeInformation), null, null,
                                        null);
        }

        internal override SwqlExpression Visit(XmlReturnClause xmlReturn)
        {
            // XML return clauses are returned as they are, and their contents are never sent to
            // InnerVisitor.
            return xmlReturn;
        }

        internal override SwqlExpression Visit(AggregateExpression aggregateExpression)
        {
            // Arguments is visited as one node. The original is kept only when that node is
            // unchanged and ResultType equals TypeInformation.Void; any other type forces a copy
            // with a default type.
            var newArgs = aggregateExpression.Arguments.Accept(InnerVisitor);
            if ((aggregateExpression.Arguments == newArgs) && (aggregateExpression.ResultType == TypeInformation.Void))
            {
                return aggregateExpression;
            }

            return new AggregateExpression(aggregateExpression.FunctionName, newArgs, aggregateExpression.IsDistinct,
                                           default(TypeInformation));
        }

        internal override SwqlExpression Visit(JoinClause joinClause)
        {
            // Source and ON fragment are both required. Type and Tag are copied to a rebuilt join.
            var newSource = joinClause.Source.Accept(InnerVisitor) as SourceExpression;
            var newOnClause = joinClause.OnFragment.Accept(InnerVisitor);

            if ((joinClause.Source != newSource) || (joinClause.OnFragment != newOnClause))
            {
                return new JoinClause(newSource, joinClause.Type, newOnClause, joinClause.Tag);
            }

            return joinClause;
        }

        internal override SwqlExpression Visit(UnionClause unionClause)
        {
            // When the inner select does not come back as a SelectStatement, null is returned, and
            // Visit(SelectStatement) then drops this union.
            var stmt = unionClause.Select.Accept(InnerVisitor) as SelectStatement;
            if (stmt == null)
            {
                return null;
            }

            if (unionClause.Select == stmt)
            {
                return unionClause;
            }

            return new UnionClause(stmt, unionClause.IsDistinct);
        }

        internal override SwqlExpression Visit(TopExpression topExpression)
        {
            // IsPercentage is copied when the count expression changes.
            var newCount = topExpression.Count.Accept(InnerVisitor);
            if (topExpression.Count == newCount)
                return topExpression;

            return new TopExpression(newCount, topExpression.IsPercentage);
        }

        internal override SwqlExpression Visit(HavingExpression havingExpression)
        {
            BinaryExpression newExpression = null;
            // When HAVING is not defined, newExpression stays null and the original is returned if
            // its Expression is also null. The direct cast throws InvalidCastException if the
            // inner visitor returns anything other than a BinaryExpression.
            if (havingExpression.IsDefined)
                newExpression = (BinaryExpression)havingExpression.Expression.Accept(InnerVisitor);

            if (havingExpression.Expression == newExpression)
                return havingExpression;

            return new HavingExpression(newExpression);
        }

        internal override SwqlExpression Visit(ExpressionListExpression expressionList)
        {
            var newExpressions = new List<SwqlExpression>(expressionList.Expressions.Count);
            bool changed = false;

            // Order and null entries are kept, so positions in the list line up with the original.
            foreach (var expression in expressionList.Expressions)
            {
                var newExpression = expression.Accept(InnerVisitor);

                newExpressions.Add(newExpression);

                changed |= (expression != newExpression);
            }

            if (!changed)
                return expressionList;

            return new ExpressionListExpression(newExpressions);
        }

        internal override SwqlExpression Visit(WithLimitationClause withLimitationClause)
        {
            // The WITH option clauses returned as they are here and below have no child
            // expressions sent to the visitor.
            return withLimitationClause;
        }

        internal override SwqlExpression Visit(WithGranularityClause withGranularityClause)
        {
            return withGranularityClause;
        }

        internal override SwqlExpression Visit(WithQueryPlanClause withQueryPlanClause)
        {
            return withQueryPlanClause;
        }

        internal override SwqlExpression Visit(WithSchemaOnlyClause withSchemaOnlyClause)
        {
            return withSchemaOnlyClause;
        }

        internal override SwqlExpression Visit(WithNoLockClause withNoLockClause)
        {
            return withNoLockClause;
        }

        internal override SwqlExpression Visit(WithAllFeaturesClause withAllFeaturesClause)
        {
            return withAllFeaturesClause;
        }

        internal override SwqlExpression Visit(WithPragmaClause withPragmaClause)
        {
            return withPragmaClause;
        }

        internal override SwqlExpression Visit(WithFilterOnClause withFilterOnClause)
        {
            return withFilterOnClause;
        }

        internal override SwqlExpression Visit(WithRowWindowClause withRowWindowClause)
        {
            // Both row bounds are visited unconditionally, so neither may be null. WithTotalRows
            // is copied to a rebuilt clause.
            var fromRowNumber = withRowWindowClause.FromRowNumber.Accept(InnerVisitor);
            var toRowNumber = withRowWindowClause.ToRowNumber.Accept(InnerVisitor);

            if ((fromRowNumber != withRowWindowClause.FromRowNumber) || (toRowNumber != withRowWindowClause.ToRowNumber))
            {
                return new WithRowWindowClause(fromRowNumber, toRowNumber, withRowWindowClause.WithTotalRows);
            }

            return withRowWindowClause;
        }

        internal override SwqlExpression Visit(ParameterExpression parameterExpression)
        {
            // Parameter references are returned as they are, while a ParameterValueExpression
            // below visits its value and keeps its Name.
            return parameterExpression;
        }

        internal override SwqlExpression Visit(ParameterValueExpression parameterValueExpression)
        {
            var newValue = parameterValueExpression.Value.Accept(InnerVisitor);
            if (parameterValueExpression.Value == newValue)
                return parameterValueExpression;

            return new ParameterValueExpression(parameterValueExpression.Name, newValue);
        }

        internal override SwqlExpression Visit(SearchedCaseExpression searchedCaseExpression)
        {
            bool expressionChanged = false;

            List<WhenClause> newWhenClauses = new List<WhenClause>(searchedCaseExpression.WhenClauses.Count);
            foreach (var whenClause in searchedCaseExpression.WhenClauses)
            {
                // The direct cast throws if the inner visitor turns a WHEN clause into another
                // node type. It cannot be dropped the way a union can.
                var newWhen = (WhenClause)whenClause.Accept(InnerVisitor);
                newWhenClauses.Add(newWhen);

                expressionChanged |= (whenClause != newWhen);
            }

            // ELSE is optional. When it is absent, null is compared with null and counts as
            // unchanged.
            var newElse = searchedCaseExpression.ElseExpression == null
                              ? null
                              : searchedCaseExpression.ElseExpression.Accept(InnerVisitor);

            expressionChanged |= (searchedCaseExpression.ElseExpression != newElse);
            expressionChanged |= (searchedCaseExpression.ResultType != default(TypeInformation));

            if (!expressionChanged)
                return searchedCaseExpression;

            return new SearchedCaseExpression(newWhenClauses, newElse, default(TypeInformation));
        }

        internal override SwqlExpression Visit(SimpleCaseExpression simpleCaseExpression)
        {
            bool expressionChanged = false;

            // InputExpression is visited without a null check, so a simple CASE must always have
            // one.
            var newInput = simpleCaseExpression.InputExpression.Accept(InnerVisitor);
            expressionChanged |= (simpleCaseExpression.InputExpression != newInput);

            List<WhenClause> newWhenClauses = new List<WhenClause>(simpleCaseExpression.WhenClauses.Count);
            foreach (var whenClause in simpleCaseExpression.WhenClauses)
            {
                var newWhen = (WhenClause)whenClause.Accept(InnerVisitor);
                newWhenClauses.Add(newWhen);

                expressionChanged |= (whenClause != newWhen);
            }


            var newElse = simpleCaseExpression.ElseExpression == null
                              ? null
                              : simpleCaseExpression.ElseExpression.Accept(InnerVisitor);

            expressionChanged |= (simpleCaseExpression.ElseExpression != newElse);
            expressionChanged |= (simpleCaseExpression.ResultType != default(TypeInformation));

            if (!expressionChanged)
                return simpleCaseExpression;

            return new SimpleCaseExpression(newInput, newWhenClauses, newElse, default(TypeInformation));
        }

        internal override SwqlExpression Visit(WhenClause whenClause)
        {
            var newWhen = whenClause.WhenExpression.Accept(InnerVisitor);
            var newResult = whenClause.ResultExpression.Accept(InnerVisitor);

            // A set ResultType alone forces a new WhenClause, so types are cleared on every branch
            // of a CASE.
            if ((whenClause.WhenExpression != newWhen) ||
                (whenClause.ResultExpression != newResult) ||
                (whenClause.ResultType != default(TypeInformation)))
                return new WhenClause(newWhen, newResult, default(TypeInformation));

            return whenClause;
        }
    }
}
