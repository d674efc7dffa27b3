/*
 * Operators for IArithmeticExpression: the four basic ones, modulo, and two bitwise forms.
 */
namespace ValteMex.Data.Query.Expressions
{
    public enum Operator
    {
        Add,
        Sub,
        Mult,
        Div,
        Mod,
        BitwiseAnd,
        BitwiseOr,
    }
}
