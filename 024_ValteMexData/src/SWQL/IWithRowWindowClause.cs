/*
 * Row paging: the first and last row numbers as expressions, plus whether total rows are
 * requested.
 */
namespace ValteMex.Data.SWQL
{
    public interface IWithRowWindowClause : IWithClause
    {
        ISwqlExpression FromRowNumber { get; }

        ISwqlExpression ToRowNumber { get; }

        bool WithTotalRows { get; }
    }
}
