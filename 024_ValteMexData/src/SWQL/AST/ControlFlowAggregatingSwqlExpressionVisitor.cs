/*
 * Funnels visiting into one method: each node-specific Visit overload overridden here forwards to
 * VisitDefault, which does nothing unless a subclass overrides it. A subclass can therefore handle
 * all of these node kinds in one place, and still override single overloads where one kind needs
 * different treatment. None of the overloads descends into child nodes, so any traversal has to be
 * written in the subclass.
 */
using System.Linq;

namespace ValteMex.Data.SWQL.AST
{
    /// <summary>
    /// The class is abstract although it declares no abstract members, so it can only be used
    /// through a subclass.
    /// </summary>
    internal abstract class ControlFlowAggregatingSwqlExpressionVisitor : SwqlExpressionVisitor
    {
        internal override void Visit(SelectStatement statement)
        {
            VisitDefault(statement);
        }

        internal override void Visit(QueryExpr query)
        {
            VisitDefault(query);
        }

        internal override void Visit(SelectClause select)
        {
            VisitDefault(select);
        }

        internal override void Visit(FromClause from)
        {
            VisitDefault(from);
        }

        internal override void Visit(WhereClause where)
        {
            VisitDefault(where);
        }

        internal override void Visit(OrderByClause orderBy)
        {
            VisitDefault(orderBy);
        }

        internal override void Visit(GroupByClause groupByClause)
        {
            VisitDefault(groupByClause);
        }

        internal override void Visit(GroupingSet groupingSet)
        {
            VisitDefault(groupingSet);
        }

        /// <summary>
        /// Columns, functions and other wrapping nodes are passed on as themselves, so VisitDefault
        /// sees the outer node rather than its inner expression.
        /// </summary>
        internal override void Visit(ColumnExpression column)
        {
            VisitDefault(column);
        }

        internal override void Visit(OrderByColumn sortColumn)
        {
            VisitDefault(sortColumn);
        }

        internal override void Visit(FunctionCallExpression function)
        {
            VisitDefault(function);
        }

        internal override void Visit(SourceExpression tableSource)
        {
            VisitDefault(tableSource);
        }

        internal override void Visit(ConstantExpression literal)
        {
            VisitDefault(literal);
        }

        internal override void Visit(BinaryExpression binary)
        {
            VisitDefault(binary);
        }

        internal override void Visit(UnaryExpression unary)
        {
            VisitDefault(unary);
        }

        internal override void Visit(EntityExpression entity)
        {
            VisitDefault(entity);
        }

        internal override void Visit(XmlReturnClause xmlReturn)
        {
            VisitDefault(xmlReturn);
        }

        internal override void Visit(AggregateExpression aggregateExpression)
        {
            VisitDefault(aggregateExpression);
        }

        internal override void Visit(JoinClause joinClause)
        {
            VisitDefault(joinClause);
        }

        internal override void Visit(UnionClause unionClause)
        {
            VisitDefault(unionClause);
        }

        internal override void Visit(TopExpression topExpression)
        {
            VisitDefault(topExpression);
        }

        internal override void Visit(HavingExpression havingExpression)
        {
            VisitDefault(havingExpression);
        }

        internal override void Visit(ExpressionListExpression expressionList)
        {
            VisitDefault(expressionList);
        }

        internal override void Visit(ParameterExpression parameter)
        {
            VisitDefault(parameter);
        }

        internal override void Visit(ParameterValueExpression parameterValue)
        {
            VisitDefault(parameterValue);
        }

        internal override void Visit(SimpleCaseExpression simpleCaseExpression)
        {
            VisitDefault(simpleCaseExpression);
        }

        internal override void Visit(SearchedCaseExpression searchedCaseExpression)
        {
            VisitDefault(searchedCaseExpression);
        }

        internal override void Visit(WhenClause whenClause)
        {
            VisitDefault(whenClause);
        }

        /// <summary>
        /// The WITH clause overloads are forwarded the same way. Clause kinds not overridden here
        /// keep the behaviour of SwqlExpressionVisitor.
        /// </summary>
        internal override void Visit(WithLimitationClause withLimitationClause)
        {
            VisitDefault(withLimitationClause);
        }

        internal override void Visit(WithGranularityClause withGranularityClause)
        {
            VisitDefault(withGranularityClause);
        }

        internal override void Visit(WithQueryPlanClause withQueryPlanClause)
        {
            VisitDefault(withQueryPlanClause);
        }

        internal override void Visit(WithRowWindowClause withRowWindowClause)
        {
            VisitDefault(withRowWindowClause);
        }

        internal override void Visit(WithNoLockClause withNoLockClause)
        {
            VisitDefault(withNoLockClause);
        }

        internal override void Visit(WithPragmaClause withPragmaClause)
        {
            VisitDefault(withPragmaClause);
        }

        /// <summary>
        /// The general SwqlExpression overload also lands in VisitDefault, so nodes that reach the
        /// visitor through it are treated like the specific kinds.
        /// </summary>
        internal override void Visit(SwqlExpression inExp)
        {
            VisitDefault(inExp);
        }

        /// <summary>
        /// The default is a no-op; override it to act on every forwarded node. The argument is
        /// typed as SwqlExpression, so an override must test or cast the runtime type to tell node
        /// kinds apart.
        /// </summary>
        internal virtual void VisitDefault(SwqlExpression expression)
        {
            return;
        }
    }
}
