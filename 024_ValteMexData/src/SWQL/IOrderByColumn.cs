/*
 * One sort key: the expression and its SortDirection.
 */
namespace ValteMex.Data.SWQL
{
    public interface IOrderByColumn : ISwqlExpression
    {
        ISwqlExpression Expression { get; }

        SortDirection SortDirection { get; }
    }
}
