/*
 * Top-level parse result: the select statements that make up a parsed query.
 */
using System.Collections.Generic;

namespace ValteMex.Data.SWQL
{
    public interface IQueryExpr : ISwqlExpression
    {
        IEnumerable<ISelectStatement> SelectStatements { get; }
    }
}
