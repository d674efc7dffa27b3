/*
 * SWQL one-operand node: an operator plus the expression it applies to.
 */
namespace ValteMex.Data.SWQL
{
    public interface IUnaryExpression : ISwqlExpression
    {
        ISwqlExpression Expression { get; }

        UnaryOperator Operator { get; }
    }
}
