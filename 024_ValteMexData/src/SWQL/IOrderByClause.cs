/*
 * ORDER BY columns, plus the row window clause that pages over the sorted rows.
 */
using System.Collections.Generic;

namespace ValteMex.Data.SWQL
{
    public interface IOrderByClause : ISwqlExpression
    {
        IEnumerable<IOrderByColumn> Columns { get; }

        bool IsDefined { get; }

        IWithRowWindowClause RowWindow { get; }
    }
}
