/*
 * GROUP BY as a set of grouping sets with a HAVING part; IsDefined tells whether the statement has
 * the clause at all.
 */
using System.Collections.Generic;

namespace ValteMex.Data.SWQL
{
    public interface IGroupByClause : ISwqlExpression
    {
        IEnumerable<IGroupingSet> GroupingSets { get; }
        IHavingExpression Having { get; }
        bool IsDefined { get; }
    }
}
