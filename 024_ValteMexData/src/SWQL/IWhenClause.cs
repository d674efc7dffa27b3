/*
 * One WHEN branch of an SWQL CASE: its condition and its result.
 */
namespace ValteMex.Data.SWQL
{
    public interface IWhenClause : ISwqlExpression
    {
        ISwqlExpression ResultExpression { get; }

        ISwqlExpression WhenExpression { get; }
    }
}
