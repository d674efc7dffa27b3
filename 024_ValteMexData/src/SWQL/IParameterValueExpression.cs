/*
 * Name-and-value pair, used as an argument on entity references and source expressions.
 */
namespace ValteMex.Data.SWQL
{
    public interface IParameterValueExpression : ISwqlExpression
    {
        string Name { get; }

        ISwqlExpression Value { get; }
    }
}
