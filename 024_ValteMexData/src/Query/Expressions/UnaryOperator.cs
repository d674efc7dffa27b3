/*
 * Operators for IUnaryExpression, each of which takes a single operand.
 */
namespace ValteMex.Data.Query.Expressions
{
    public enum UnaryOperator
    {
        Negate,
        Not,
        IsNull,
        IsNotNull,
        BitwizeNot,
    }
}
