/*
 * A query returns only its first select statement's result, while an expression list visits each
 * element, discards those results and returns the base class's aggregate.
 */
namespace ValteMex.Data.SWQL.AST
{
	internal class DefaultSwqlExpressionVisitorOfT<T> : ControlFlowAggregatingSwqlExpressionVisitorOfT<T>
	{
		internal override T Visit(QueryExpr query)
		{
            // Statements after the first are not visited here.
            return query.SelectStatements[0].Accept((ISwqlExpressionVisitorOfT<T>)this);
        }

		internal override T Visit(ExpressionListExpression expressionList)
		{
			foreach (var expression in expressionList.Expressions)
			{
				expression.Accept((ISwqlExpressionVisitorOfT<T>)this);
			}
			return base.Visit(expressionList);
		}
	}
}
