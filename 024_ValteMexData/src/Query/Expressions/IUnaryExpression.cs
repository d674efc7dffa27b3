/*
 * One-operand node whose Operator picks negation, logical not, a null test or BitwizeNot.
 */
namespace ValteMex.Data.Query.Expressions
{
    public interface IUnaryExpression : IExpression
    {
        UnaryOperator Operator { get; }

        IExpression Operand { get; }
    }
}
