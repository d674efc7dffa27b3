/*
 * TOP limit: the count as an expression and whether it is a percentage.
 */
namespace ValteMex.Data.SWQL
{
    public interface ITopExpression : ISwqlExpression
    {
        ISwqlExpression Count { get; }

        bool IsPercentage { get; }
    }
}
