/*
 * Throws a ParserException when any ORDER BY column is a constant. The base visit is not called,
 * so the column expressions are not walked any further.
 */
using System.Linq;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor.PrePostConditions
{
    internal class NoConstantsInOrderByClause : DefaultSwqlExpressionVisitor
    {
        internal override void Visit(OrderByClause orderByClause)
        {
            if (orderByClause.Columns.Any(c => c.Expression.ExpressionKind == ExpressionKind.Constant))
            {
                throw new ParserException(string.Format("OrderByClause {0} have constant columns", orderByClause));
            }
        }
    }
}
