/*
 * Common contract of query-model nodes: a result type and kind, evaluation against one IToople
 * row, and visitor entry points that either return a value or return nothing.
 */
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    public interface IExpression
    {
        TypeInformation Type { get; }

        ExpressionType ExpressionType { get; }

        T Evaluate<T>(IToople tuple);

        object Evaluate(IToople tuple);

        T Accept<T>(IQueryExpressionVisitor<T> visitor);

        void Accept(IQueryExpressionVisitor visitor);
    }
}
