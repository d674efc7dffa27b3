/*
 * WITH clause that carries a single integer limitation ID.
 */
namespace ValteMex.Data.SWQL
{
    public interface IWithLimitationClause : IWithClause
    {
        int LimitationID { get; }
    }
}
