/*
 * One grouping set: the list of expressions that rows are grouped by.
 */
using System.Collections.Generic;

namespace ValteMex.Data.SWQL
{
    public interface IGroupingSet :ISwqlExpression
    {
        IEnumerable<ISwqlExpression> Expressions { get; }
    }
}
