/*
 * One SELECT with each of its clauses, its unions, its WITH clauses, a return clause and a Tag
 * string. The factory's MakeSelectStatement takes the same nine parts.
 */
using System.Collections.Generic;

namespace ValteMex.Data.SWQL
{
    public interface ISelectStatement : ISwqlExpression
    {
        IFromClause FromClause { get; }

        IGroupByClause GroupBy { get; }

        IOrderByClause OrderBy { get; }

        IReturnClause Return { get; }

        ISelectClause SelectClause { get; }

        IEnumerable<IUnionClause> Unions { get; }

        IWhereClause WhereClause { get; }

        IEnumerable<IWithClause> Withs { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string Tag { get; }
    }
}
