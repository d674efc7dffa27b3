/*
 * UNION with its joined select; IsDistinct separates UNION from UNION ALL.
 */
namespace ValteMex.Data.SWQL
{
    public interface IUnionClause : ISwqlExpression
    {
        bool IsDistinct { get; }

        ISelectStatement Select { get; }
    }
}
