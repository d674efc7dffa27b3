/*
 * Declares two visitor contracts over SWQL syntax nodes: ISwqlExpressionVisitor returns nothing
 * from each Visit, and ISwqlExpressionVisitorOfT returns a T. Each node's Accept overloads take
 * one of these. C# picks the Visit overload from the argument's static type and falls back to
 * Visit(ISwqlExpression) when no narrower interface matches.
 */
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;
using System.Linq;

namespace ValteMex.Data.SWQL
{
    public interface ISwqlExpressionVisitor
    {
        void Visit(IAggregateExpression aggregateExpression);

        void Visit(IBinaryExpression binary);

        void Visit(IColumnExpression column);

        /// <summary>
        /// Literal nodes arrive as IConstantExpression, which carries both the raw text and an
        /// inferred type.
        /// </summary>
        void Visit(IConstantExpression literal);

        void Visit(IEntityExpression entity);

        void Visit(IExpressionListExpression expressionList);

        void Visit(IFromClause from);

        void Visit(IFunctionCallExpression function);

        void Visit(IGroupByClause groupByClause);

        /// <summary>
        /// Grouping sets are visited separately from the GROUP BY clause that holds them.
        /// </summary>
        void Visit(IGroupingSet groupingSet);

        void Visit(IHavingExpression havingExpression);

        void Visit(IJoinClause joinClause);

        void Visit(IOrderByClause orderBy);

        void Visit(IOrderByColumn sortColumn);

        void Visit(IParameterExpression parameter);

        void Visit(IParameterValueExpression parameterValue);

        void Visit(IQueryExpr query);

        void Visit(ISearchedCaseExpression searchedCaseExpression);

        void Visit(ISelectClause select);

        void Visit(ISelectStatement statement);

        void Visit(ISimpleCaseExpression simpleCaseExpression);

        void Visit(ISourceExpression tableSource);

        /// <summary>
        /// Catch-all overload: any node typed only as ISwqlExpression lands here, so an
        /// implementation has to test its kind itself, for example through ExpressionKind.
        /// </summary>
        void Visit(ISwqlExpression inExp);

        void Visit(ITopExpression topExpression);

        void Visit(IUnaryExpression unary);

        void Visit(IUnionClause unionClause);

        void Visit(IWhenClause whenClause);

        void Visit(IWhereClause where);

        /// <summary>
        /// Each WITH clause variant gets its own overload; neither visitor has one for IWithClause
        /// itself.
        /// </summary>
        void Visit(IWithLimitationClause withLimitationClause);

        void Visit(IWithGranularityClause withGranularityClause);

        void Visit(IWithQueryPlanClause withQueryPlanClause);

        void Visit(IWithRowWindowClause withRowWindowClause);

        void Visit(IWithNoLockClause withNoLockClause);

        void Visit(IWithPragmaClause withPragmaClause);

        /// <summary>
        /// Return clauses are visited in their XML form; IXmlReturnClause is the only return clause
        /// interface with an overload here.
        /// </summary>
        void Visit(IXmlReturnClause xmlReturn);
    }

    /// <summary>
    /// This interface should be used to visit all ISwqlExpression nodes. 
    /// When a node is visited, visitor method will return the type T.
    /// </summary>
    /// <typeparam name="T">Return type from Visitor methods.</typeparam>
    public interface ISwqlExpressionVisitorOfT<T>
    {
        /// <summary>
        /// Unlike IQueryExpressionVisitor&lt;out T&gt;, T is not declared out here, so a visitor of
        /// string does not convert to a visitor of object.
        /// </summary>
        T Visit(ISelectStatement statement);

        T Visit(IQueryExpr query);

        T Visit(ISelectClause select);

        T Visit(IFromClause from);

        T Visit(IWhereClause where);

        T Visit(IOrderByClause orderBy);

        T Visit(IGroupByClause groupByClause);

        T Visit(IGroupingSet groupingSet);

        T Visit(IColumnExpression column);

        T Visit(IOrderByColumn sortColumn);

        T Visit(ISwqlExpression inExp);

        T Visit(IFunctionCallExpression function);

        T Visit(ISourceExpression tableSource);

        T Visit(IConstantExpression literal);

        T Visit(IBinaryExpression binary);

        T Visit(IUnaryExpression unary);

        T Visit(IEntityExpression entity);

        T Visit(IXmlReturnClause xmlReturn);

        T Visit(IAggregateExpression aggregateExpression);

        T Visit(IJoinClause joinClause);

        T Visit(IUnionClause unionClause);

        T Visit(ITopExpression topExpression);

        T Visit(IHavingExpression havingExpression);

        T Visit(IExpressionListExpression expressionList);

        T Visit(IParameterExpression parameterExpression);
        T Visit(IParameterValueExpression parameterValueExpression);

        T Visit(IWithLimitationClause withLimitationClause);

        T Visit(IWithGranularityClause withGranularityClause);

        T Visit(IWithRowWindowClause withRowWindowClause);

        T Visit(IWithQueryPlanClause withQueryPlanClause);

        T Visit(ISimpleCaseExpression simpleCaseExpression);

        T Visit(ISearchedCaseExpression searchedCaseExpression);

        T Visit(IWhenClause whenClause);

        /// <summary>
        /// Schema-only, filter-on and all-features WITH clauses have overloads only in this generic
        /// visitor, not in ISwqlExpressionVisitor.
        /// </summary>
        T Visit(IWithSchemaOnlyClause withSchemaOnlyClause);

        T Visit(IWithNoLockClause withNoLockClause);

        T Visit(IWithPragmaClause withPragmaClause);

        T Visit(IWithFilterOnClause withFilterOnClause);

        T Visit(IWithAllFeaturesClause withAllFeaturesClause);
    }
}
