/*
 * Binary node applying one Operator value, arithmetic or bitwise, to its two operands.
 */
namespace ValteMex.Data.Query.Expressions
{
    public interface IArithmeticExpression : IBinaryExpression, IExpression
    {
        Operator Operator { get; }
    }
}
