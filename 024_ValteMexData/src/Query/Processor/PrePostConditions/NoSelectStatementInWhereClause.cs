/*
 * Throws a ParserException for any SELECT met while a WHERE clause is being visited. A statement
 * therefore passes only if all subqueries in its WHERE clauses have been turned into joins. The
 * outermost statement is visited with the flag clear.
 */
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor.PrePostConditions
{
    internal class NoSelectStatementInWhereClause : DefaultSwqlExpressionVisitor
    {
        private bool _inWhereClause = false;

        internal override void Visit(WhereClause whereClause)
        {
            _inWhereClause = true;
            base.Visit(whereClause);
            _inWhereClause = false;
        }

        internal override void Visit(SelectStatement statement)
        {
            if (_inWhereClause)
            {
                throw new ParserException(string.Format("Subquery occurs in WHERE clause after it should have been converted to a JOIN: {0}", statement));
            }

            base.Visit(statement);
        }
    }
}
