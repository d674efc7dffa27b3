/*
 * CASE node made of WHEN clauses, tested in turn, and an else expression.
 */
using System.Collections.Generic;

namespace ValteMex.Data.Query.Expressions
{
    public interface ISearchedCaseExpression : IExpression
    {
        IEnumerable<IWhenClause> WhenClauses { get; }
        IExpression ElseExpression { get; }
    }
}
