/*
 * One join: the joined source, its JoinType and the ON expression.
 */
namespace ValteMex.Data.SWQL
{
    public interface IJoinClause : ISwqlExpression
    {
        ISwqlExpression OnFragment { get; }

        ISourceExpression Source { get; }

        JoinType Type { get; }
    }
}
