/*
 * Two-operand SWQL node whose operator is its ExpressionKind, plus a Negate flag.
 */
namespace ValteMex.Data.SWQL
{
    public interface IBinaryExpression : ISwqlExpression
    {
        ISwqlExpression Left { get; }

        ISwqlExpression Right { get; }

        bool Negate { get; }
    }
}
