/*
 * Value-returning counterpart of the void funnel visitor: each Visit overload overridden here
 * returns whatever VisitDefault produces for the node. VisitDefault returns default(T), so with no
 * overrides every node yields null for reference types, 0 for numeric types and false for bool.
 * Unlike the void version, this class is not abstract and can be instantiated directly. It also
 * routes the WithSchemaOnly, WithAllFeatures and WithFilterOn clauses through VisitDefault.
 */
using System.Linq;

namespace ValteMex.Data.SWQL.AST
{
    /// <summary>
    /// A subclass supplies results by overriding VisitDefault for a common answer, and by
    /// overriding single Visit overloads for the node kinds that need their own answer.
    /// </summary>
    internal class ControlFlowAggregatingSwqlExpressionVisitorOfT<T> : SwqlExpressionVisitorOfT<T>
    {
        /// <summary>
        /// Each overload returns VisitDefault's result directly, so nothing is combined from child
        /// nodes. A result built from children needs overrides that visit those children.
        /// </summary>
        internal override T Visit(SelectStatement statement)
        {
            return VisitDefault(statement);
        }

        internal override T Visit(QueryExpr query)
        {
            return VisitDefault(query);
        }

        internal override T Visit(SelectClause select)
        {
            return VisitDefault(select);
        }

        internal override T Visit(FromClause from)
        {
            return VisitDefault(from);
        }

        internal override T Visit(WhereClause where)
        {
            return VisitDefault(where);
        }

        internal override T Visit(OrderByClause orderBy)
        {
            return VisitDefault(orderBy);
        }

        internal override T Visit(GroupByClause groupByClause)
        {
            return VisitDefault(groupByClause);
        }

        internal override T Visit(GroupingSet groupingSet)
        {
            return VisitDefault(groupingSet);
        }

        /// <summary>
        /// Column, order-by and binary nodes are passed whole, so VisitDefault receives the outer
        /// node, not its operands or inner expression.
        /// </summary>
        internal override T Visit(ColumnExpression column)
        {
            return VisitDefault(column);
        }

        internal override T Visit(OrderByColumn sortColumn)
        {
            return VisitDefault(sortColumn);
        }

        internal override T Visit(BinaryExpression binary)
        {
            return VisitDefault(binary);
        }

        internal override T Visit(UnaryExpression unary)
        {
            return VisitDefault(unary);
        }

        internal override T Visit(FunctionCallExpression function)
        {
            return VisitDefault(function);
        }

        internal override T Visit(SourceExpression tableSource)
        {
            return VisitDefault(tableSource);
        }

        internal override T Visit(ConstantExpression literal)
        {
            return VisitDefault(literal);
        }

        /// <summary>
        /// The general SwqlExpression overload funnels into VisitDefault as well, so it returns the
        /// same fallback as the specific kinds.
        /// </summary>
        internal override T Visit(SwqlExpression expression)
        {
            return VisitDefault(expression);
        }

        internal override T Visit(EntityExpression entity)
        {
            return VisitDefault(entity);
        }

        internal override T Visit(XmlReturnClause xmlReturn)
        {
            return VisitDefault(xmlReturn);
        }

        internal override T Visit(AggregateExpression aggregateExpression)
        {
            return VisitDefault(aggregateExpression);
        }

        internal override T Visit(JoinClause joinClause)
        {
            return VisitDefault(joinClause);
        }

        internal override T Visit(UnionClause unionClause)
        {
            return VisitDefault(unionClause);
        }

        internal override T Visit(TopExpression topExpression)
        {
            return VisitDefault(topExpression);
        }

        internal override T Visit(HavingExpression havingExpression)
        {
            return VisitDefault(havingExpression);
        }

        internal override T Visit(ExpressionListExpression expressionList)
        {
            return VisitDefault(expressionList);
        }

        internal override T Visit(ParameterExpression parameterExpression)
        {
            return VisitDefault(parameterExpression);
        }

        internal override T Visit(ParameterValueExpression parameterValueExpression)
        {
            return VisitDefault(parameterValueExpression);
        }

        internal override T Visit(WithLimitationClause withLimitationClause)
        {
            return VisitDefault(withLimitationClause);
        }

        internal override T Visit(WithRowWindowClause withRowWindowClause)
        {
            return VisitDefault(withRowWindowClause);
        }

        internal override T Visit(WithGranularityClause withGranularityClause)
        {
            return VisitDefault(withGranularityClause);
        }

        internal override T Visit(WithQueryPlanClause withQueryPlanClause)
        {
            return VisitDefault(withQueryPlanClause);
        }

        /// <summary>
        /// The void visitor in this document has no overloads for these clauses, so there they keep
        /// SwqlExpressionVisitor's behaviour; here they return the default.
        /// </summary>
        internal override T Visit(WithSchemaOnlyClause withSchemaOnlyClause)
        {
            return VisitDefault(withSchemaOnlyClause);
        }

        internal override T Visit(WithNoLockClause withNoLockClause)
        {
            return VisitDefault(withNoLockClause);
        }

        internal override T Visit(WithAllFeaturesClause withAllFeaturesClause)
        {
            return VisitDefault(withAllFeaturesClause);
        }

        internal override T Visit(WithPragmaClause withPragmaClause)
        {
            return VisitDefault(withPragmaClause);
        }

        internal override T Visit(WithFilterOnClause withFilterOnClause)
        {
            return VisitDefault(withFilterOnClause);
        }

        internal override T Visit(SimpleCaseExpression simpleCaseExpression)
        {
            return VisitDefault(simpleCaseExpression);
        }

        internal override T Visit(SearchedCaseExpression searchedCaseExpression)
        {
            return VisitDefault(searchedCaseExpression);
        }

        internal override T Visit(WhenClause whenClause)
        {
            return VisitDefault(whenClause);
        }

        /// <summary>
        /// Returns default(T) without looking at the node, so the result gives no sign of which
        /// node kind was visited. An override receives every forwarded node typed as SwqlExpression
        /// and must check its runtime type to vary the result.
        /// </summary>
        internal virtual T VisitDefault(SwqlExpression node)
        {
            return default(T);
        }
    }
}
