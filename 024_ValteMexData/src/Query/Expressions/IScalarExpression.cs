/*
 * Constant node: RawValue gives the value as an object, and the covariant generic form also
 * exposes it typed as T.
 */
namespace ValteMex.Data.Query.Expressions
{
    public interface IScalarExpression
        : IExpression
    {
        object RawValue { get; }
    }

    public interface IScalarExpression<out T>
        : IScalarExpression, IExpression
    {
        T Value { get; }
    }
}
