/*
 * Lists the unary operators: sign, bitwise not, and the two null tests.
 */
namespace ValteMex.Data.IXROTRA.AST
{
    public enum UnaryOperator
    {
        Positive,
        Negative,
        BitwizeNot,
        IsNull,
        IsNotNull
    }
}
