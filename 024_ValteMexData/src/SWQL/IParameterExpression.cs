/*
 * SWQL reference to a query parameter by name.
 */
namespace ValteMex.Data.SWQL
{
    public interface IParameterExpression : ISwqlExpression
    {
        string Name { get; }
    }
}
