/*
 * Builds a deep copy of a SWQL parse tree by visiting each node and constructing a new node of the
 * same kind from recursively copied children. Every overload passes the visitor itself into Accept
 * on each child, so copying descends from a QueryExpr through statements and clauses down to
 * constants, entities and parameters. The class declares no fields, so nothing carries over
 * between nodes or between calls, and one instance can copy any number of trees. Optional parts
 * that are null in the source stay null in the copy. A node that reaches the general
 * SwqlExpression overload stops the copy with NotSupportedException.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
    internal class ParseTreeDuplicatorNoState : DefaultSwqlExpressionVisitorOfT<SwqlExpression>
    {
        public override SwqlExpression Visit(QueryExpr query)
        {
            // Statements are copied in source order. Each result goes through an `as` cast, which
            // yields null instead of throwing when the copy is not a SelectStatement.
            var statements = new List<SelectStatement>();
            foreach (SelectStatement that in query.SelectStatements)
                statements.Add(that.Accept(this) as SelectStatement);

            return new QueryExpr(statements);
        }

        public override SwqlExpression Visit(SelectStatement statement)
        {
            // From and select clauses are visited without a null check, so the source statement
            // must have both; the other clauses are optional and are checked first.
            var from = statement.FromClause.Accept(this) as FromClause;
            var select = statement.SelectClause.Accept(this) as SelectClause;
            WhereClause where = null;
            if (statement.WhereClause != null)
            {
                where = statement.WhereClause.Accept(this) as WhereClause;
            }

            GroupByClause groupBy = null;
            if (statement.GroupBy != null)
            {
                groupBy = statement.GroupBy.Accept(this) as GroupByClause;
            }

            OrderByClause orderBy = null;
            if (statement.OrderBy != null)
            {
                orderBy = statement.OrderBy.Accept(this) as OrderByClause;
            }

            ReturnClause retClause = null;
            if (statement.Return != null)
            {
                retClause = statement.Return.Accept(this) as ReturnClause;
            }

            // An absent union list stays null rather than becoming empty, so the copy keeps the
            // difference between "no list" and "empty list".
            List<UnionClause> unions = null;
            if (statement.Unions != null)
            {
                unions = new List<UnionClause>();
                foreach (var union in statement.Unions)
                {
                    var exp = union.Accept(this);
                    // A union whose visit returns null is dropped, so the copy can hold fewer
                    // unions than the source.
                    if (exp != null) unions.Add(exp as UnionClause);
                }
            }

            List<WithClause> withs = null;
            if (statement.Withs != null)
            {
                withs = new List<WithClause>();
                foreach (WithClause with in statement.Withs)
                {
                    var exp = with.Accept(this);
                    if (exp != null) withs.Add(exp as WithClause);
                }
            }
            // Tag is passed along as it is rather than visited.
            return new SelectStatement(select, from, where, groupBy, orderBy, unions, withs, retClause, statement.Tag);
        }

        public override SwqlExpression Visit(SelectClause select)
        {
            TopExpression top = null;
            // Top is visited only when TopDefined is set; otherwise null is passed, so an unset
            // Top is never dereferenced.
            if (select.TopDefined)
            {
                top = select.Top.Accept(this) as TopExpression;
            }
            var cols = new List<ColumnExpression>();
            foreach (ColumnExpression column in select.Columns)
                cols.Add(column.Accept(this) as ColumnExpression);

            return new SelectClause(top, select.Distinct, cols);
        }

        public override SwqlExpression Visit(FromClause from)
        {
            var sources = new List<SourceExpression>();
            foreach (SourceExpression source in from.Sources)
                sources.Add(source.Accept(this) as SourceExpression);

            var joins = new List<JoinClause>();
            foreach (JoinClause join in from.Joins)
                joins.Add(join.Accept(this) as JoinClause);

            return new FromClause(sources, joins);
        }

        /// <summary>
        /// A where clause whose expression is null is copied as a where clause wrapping null, not
        /// as a null clause.
        /// </summary>
        public override SwqlExpression Visit(WhereClause where)
        {
            SwqlExpression exp = null;
            if (where.Expression != null)
            {
                exp = where.Expression.Accept(this);
            }
            return new WhereClause(exp);
        }

        public override SwqlExpression Visit(OrderByClause orderBy)
        {
            var columns = new List<OrderByColumn>();
            foreach (OrderByColumn sortColumn in orderBy.Columns)
                columns.Add(sortColumn.Accept(this) as OrderByColumn);
            // The row-window constructor is used only when the source has a row window, so a copy
            // without one goes through the single-argument constructor.
            if (orderBy.RowWindow != null)
            {
                return new OrderByClause(columns, orderBy.RowWindow.Accept(this) as WithRowWindowClause);
            }
            return new OrderByClause(columns);
        }

        public override SwqlExpression Visit(GroupByClause groupByClause)
        {
            var expressions = new List<SwqlExpression>();
            foreach (var expressionItem in groupByClause.Expressions)
            {
                expressions.Add(expressionItem.Accept(this));
            }
            // Having is visited without a null check, so a group-by clause must carry a
            // HavingExpression object even when no condition is defined; the HavingExpression
            // overload handles the empty case.
            HavingExpression having = groupByClause.Having.Accept(this) as HavingExpression;
            return new GroupByClause(expressions, having);
        }

        public override SwqlExpression Visit(ColumnExpression column)
        {
            SwqlExpression exp = column.Expression.Accept(this);
            // The alias is passed only when AliasDefined is true; otherwise null is passed.
            var clone = new ColumnExpression(exp, column.AliasDefined ? column.Alias : null);
            // XmlPath is copied onto the clone after construction.
            clone.XmlPath = column.XmlPath;
            return clone;
        }

        public override SwqlExpression Visit(OrderByColumn sortColumn)
        {
            return new OrderByColumn(sortColumn.Expression.Accept(this), sortColumn.SortDirection);
        }
        public override SwqlExpression Visit(UnaryExpression unary)
        {
            return new UnaryExpression(unary.Operator, unary.Expression.Accept(this));
        }
        public override SwqlExpression Visit(BinaryExpression binary)
        {
            return new BinaryExpression(binary.ExpressionKind, binary.Left.Accept(this), binary.Right.Accept(this));
        }
        /// <summary>
        /// Fallback for node types with no dedicated overload. It throws, so an unsupported node
        /// never yields a partial copy.
        /// </summary>
        public override SwqlExpression Visit(SwqlExpression inExp)
        {
            throw new NotSupportedException(string.Format("Visit is not implemented for the declaring type {0}", inExp.GetType().FullName));
        }
        public override SwqlExpression Visit(FunctionCallExpression function)
        {
            var parameters = new List<SwqlExpression>();
            foreach (SwqlExpression exp in function.Parameters)
                parameters.Add(exp.Accept(this));
            // Parameters are copied in order, so argument positions match the source call.
            return new FunctionCallExpression(function.FunctionName, parameters);
        }
        public override SwqlExpression Visit(SourceExpression source)
        {
            // The LINQ query is deferred: arguments are visited only when the sequence is
            // enumerated, and again on each enumeration. A null argument list stays null instead
            // of becoming an empty sequence.
            var argVisitor = source.Arguments == null ? null :
                                 from arg in source.Arguments
                                 select arg.Accept(this) as ParameterValueExpression;

            var clone = new SourceExpression(source.Expression.Accept(this), source.AliasDefined ? source.Alias : null, argVisitor);
            // BaseEntityExpansionRequired is copied onto the clone after construction.
            clone.BaseEntityExpansionRequired = source.BaseEntityExpansionRequired;
            return clone;
        }

        public override SwqlExpression Visit(ConstantExpression literal)
        {
            // Type and Value are passed as they are; a literal has no child nodes to visit.
            var clone = new ConstantExpression(literal.Type, literal.Value);
            return clone;
        }

        public override SwqlExpression Visit(EntityExpression entityExpression)
        {
            var clone = new EntityExpression(entityExpression.FullName);
            return clone;
        }

        public override SwqlExpression Visit(XmlReturnClause xmlReturn)
        {
            // Only Format is carried over to the new return clause.
            var clause = new XmlReturnClause(xmlReturn.Format);
            return clause;
        }

        public override SwqlExpression Visit(AggregateExpression aggregateExpression)
        {
            // Arguments is visited as a single node, so a multi-argument aggregate is copied
            // through whatever node type Arguments holds. IsDistinct is kept, so COUNT(DISTINCT x)
            // stays distinct.
            var clone = new AggregateExpression(aggregateExpression.FunctionName, aggregateExpression.Arguments.Accept(this),
                                                aggregateExpression.IsDistinct);
            return clone;
        }

        public override SwqlExpression Visit(JoinClause joinClause)
        {
            var sourceExpression = joinClause.Source.Accept(this) as SourceExpression;
            // The ON fragment is visited without a null check, so every join must carry one.
            var onFragment = joinClause.OnFragment.Accept(this);
            // The join type and Tag are passed unchanged; only the source and the ON fragment are
            // rebuilt.
            var clone = new JoinClause(sourceExpression, joinClause.Type, onFragment, joinClause.Tag);
            return clone;
        }

        public override SwqlExpression Visit(UnionClause unionClause)
        {
            var selectStatement = unionClause.Select.Accept(this) as SelectStatement;
            // The nested SELECT is copied through the SelectStatement overload, so its own unions
            // and withs are copied recursively.
            var clone = new UnionClause(selectStatement, unionClause.IsDistinct);
            return clone;
        }

        public override SwqlExpression Visit(TopExpression topExpression)
        {
            // Count and IsPercentage are plain values, so TOP 10 PERCENT becomes a new
            // TopExpression with 10 and true.
            var clone = new TopExpression(topExpression.Count, topExpression.IsPercentage);
            return clone;
        }

        public override SwqlExpression Visit(HavingExpression havingExpression)
        {
            // The condition is visited only when IsDefined is true; otherwise the clone wraps
            // null. An `as` cast to BinaryExpression turns a condition of any other type into
            // null.
            var clone = new HavingExpression(havingExpression.IsDefined ? havingExpression.Expression.Accept(this) as BinaryExpression : null);
            return clone;
        }

        public override SwqlExpression Visit(ExpressionListExpression expressionList)
        {
            // The query is deferred: element copies are made only when the list expression
            // enumerates the sequence.
            var collection = from e in expressionList.Expressions
                             select e.Accept(this);

            var expression = new ExpressionListExpression(collection);
            return expression;
        }

        public override SwqlExpression Visit(WithLimitationClause withLimitationClause)
        {
            // Only LimitationID is carried over.
            var clone = new WithLimitationClause(withLimitationClause.LimitationID);
            return clone;
        }

        public override SwqlExpression Visit(WithQueryPlanClause withQueryPlanClause)
        {
            // This clause has no properties to copy, so a new instance is enough.
            var clone = new WithQueryPlanClause();
            return clone;
        }

        public override SwqlExpression Visit(WithRowWindowClause withRowWindowClause)
        {
            // Both row bounds are visited without null checks, so a row window must define both.
            var from = withRowWindowClause.FromRowNumber.Accept(this);
            var to = withRowWindowClause.ToRowNumber.Accept(this);
            var clone = new WithRowWindowClause(from, to);
            return clone;
        }

        public override SwqlExpression Visit(ParameterExpression parameterExpression)
        {
            // Only the parameter name is copied; no value is attached at this node.
            var clone = new ParameterExpression(parameterExpression.Name);
            return clone;
        }

        public override SwqlExpression Visit(ParameterValueExpression parameterValueExpression)
        {
            // The value is visited as a full expression, so a nested value is deep-copied as well.
            var clone = new ParameterValueExpression(parameterValueExpression.Name, parameterValueExpression.Value.Accept(this));
            return clone;
        }

        public override SwqlExpression Visit(SearchedCaseExpression searchedCaseExpression)
        {
            // ToList copies the WHEN clauses immediately. The direct cast throws
            // InvalidCastException if a copy is not a WhenClause.
            var clonedWhens = searchedCaseExpression.WhenClauses.Select(when => (WhenClause)when.Accept(this)).ToList();
            // A missing ELSE stays null, so the copy keeps the same "no ELSE branch" form.
            var clonedElse = searchedCaseExpression.ElseExpression == null ? null : searchedCaseExpression.ElseExpression.Accept(this);

            var clone = new SearchedCaseExpression(clonedWhens, clonedElse);
            return clone;
        }

        public override SwqlExpression Visit(SimpleCaseExpression simpleCaseExpression)
        {
            // The input expression is copied before the WHEN clauses. The copy is then built from
            // the input, WHEN clauses and ELSE in that order.
            var clonedInput = simpleCaseExpression.InputExpression.Accept(this);
            var clonedWhens = simpleCaseExpression.WhenClauses.Select(when => (WhenClause)when.Accept(this)).ToList();
            var clonedElse = simpleCaseExpression.ElseExpression == null ? null : simpleCaseExpression.ElseExpression.Accept(this);

            var clone = new SimpleCaseExpression(clonedInput, clonedWhens, clonedElse);
            return clone;
        }

        public override SwqlExpression Visit(WhenClause whenClause)
        {
            // The condition and the result are both required; a null in either throws when Accept
            // is called on it.
            var clone = new WhenClause(whenClause.WhenExpression.Accept(this), whenClause.ResultExpression.Accept(this));
            return clone;
        }
    }
}
