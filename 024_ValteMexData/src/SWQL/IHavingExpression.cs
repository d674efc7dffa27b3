/*
 * HAVING condition, held as a binary expression, with IsDefined for whether one is present.
 */
namespace ValteMex.Data.SWQL
{
    public interface IHavingExpression : ISwqlExpression
    {
        IBinaryExpression Expression { get; }
        bool IsDefined { get; }
    }
}
