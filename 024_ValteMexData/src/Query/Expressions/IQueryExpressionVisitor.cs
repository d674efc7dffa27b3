/*
 * Declares two visitor contracts over the query-model expression nodes: one returns nothing, the
 * other returns a T from each Visit. Both list the same eighteen overloads, including a
 * Visit(IExpression) fallback. C# overload resolution picks the fallback only when no narrower
 * overload matches the argument's static type.
 */
using ValteMex.Data.Query.LogicalQueryPlan;

namespace ValteMex.Data.Query.Expressions
{
    public interface IQueryExpressionVisitor
    {
        void Visit(IArithmeticExpression expr);
        void Visit(IFunctionExpression expr);
        void Visit(IColumnExpression expr);
        void Visit(IComparisonExpression expr);
        void Visit(IExpression expr);
        void Visit(IIsAExpression expr);
        void Visit(ILogicalExpression expr);
        void Visit(INullExpression expr);
        /// <summary>
        /// Generic in the scalar's value type, so one method covers every
        /// IScalarExpression&lt;SType&gt;; SType is inferred from the argument.
        /// </summary>
        void Visit<SType>(IScalarExpression<SType> expr);
        void Visit(ITextExpression expr);
        void Visit(IUnaryExpression expr);
        void Visit(IAggregateExpression expr);
        void Visit(IExpressionListExpression expr);
        void Visit(IParameterExpression expr);
        void Visit(ISearchedCaseExpression expr);
        void Visit(ISimpleCaseExpression expr);
        void Visit(IWhenClause expr);
        void Visit(IFieldExpression expr);
    }

    /// <summary>
    /// out makes T covariant, so a visitor returning string can be used where a visitor returning
    /// object is expected.
    /// </summary>
    public interface IQueryExpressionVisitor<out T>
    {
        T Visit(IArithmeticExpression expr);
        T Visit(IFunctionExpression expr);
        T Visit(IColumnExpression expr);
        T Visit(IComparisonExpression expr);
        T Visit(IExpression expr);
        T Visit(IIsAExpression expr);
        T Visit(ILogicalExpression expr);
        T Visit(INullExpression expr);
        T Visit<SType>(IScalarExpression<SType> expr);
        T Visit(ITextExpression expr);
        T Visit(IUnaryExpression expr);
        T Visit(IAggregateExpression expr);
        T Visit(IExpressionListExpression expr);
        T Visit(IParameterExpression expr);
        T Visit(ISearchedCaseExpression expr);
        T Visit(ISimpleCaseExpression expr);
        T Visit(IWhenClause expr);
        T Visit(IFieldExpression expr);
    }
}
