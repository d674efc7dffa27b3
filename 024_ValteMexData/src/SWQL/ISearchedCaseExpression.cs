/*
 * SWQL CASE without an input expression: its WHEN clauses and an ELSE branch.
 */
namespace ValteMex.Data.SWQL
{
    public interface ISearchedCaseExpression : ISwqlExpression
    {
        ISwqlExpression ElseExpression { get; }

        System.Collections.Generic.IEnumerable<IWhenClause> WhenClauses { get; }
    }
}
