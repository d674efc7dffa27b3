/*
 * SWQL CASE that compares an input expression against each WHEN. Unlike the query-model form, it
 * does not derive from the searched CASE interface.
 */
using System.Collections.Generic;

namespace ValteMex.Data.SWQL
{
    public interface ISimpleCaseExpression
        : ISwqlExpression
    {
        ISwqlExpression ElseExpression { get; }

        ISwqlExpression InputExpression { get; }

        IEnumerable<IWhenClause> WhenClauses { get; }
    }
}
