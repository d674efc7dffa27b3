/*
 * Base of every SWQL syntax node: its kind, its result type, and entry points for both visitor
 * forms.
 */
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL
{
    public interface ISwqlExpression
    {
        ExpressionKind ExpressionKind { get; }

        TypeInformation ResultType { get; }

        void Accept(ISwqlExpressionVisitor visitor);

        T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor);
    }
}
