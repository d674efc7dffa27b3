/*
 * WHERE condition, with IsDefined telling whether the statement has one.
 */
namespace ValteMex.Data.SWQL
{
    public interface IWhereClause : ISwqlExpression
    {
        ISwqlExpression Expression { get; }

        bool IsDefined { get; }
    }
}
