/*
 * Base for two-operand query nodes; the arithmetic, comparison, logical and text expressions all
 * derive from it.
 */
namespace ValteMex.Data.Query.Expressions
{
    public interface IBinaryExpression : IExpression
    {
        IExpression LeftOperand { get; }

        IExpression RightOperand { get; }
    }
}
