/*
 * WITH clause that pairs an entity expression with a filter condition for it.
 */
namespace ValteMex.Data.SWQL
{
    public interface IWithFilterOnClause : IWithClause
    {
        IEntityExpression Entity { get; }
        ISwqlExpression FilterCondition { get; }
    }
}
