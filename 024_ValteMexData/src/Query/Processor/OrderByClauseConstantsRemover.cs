/*
 * Preprocessing step that rebuilds a select statement without the ORDER BY columns whose
 * expression is a constant. Process duplicates the tree through this visitor, and the
 * post-condition check runs NoConstantsInOrderByClause over any defined ORDER BY clause.
 */
using System;
using System.Linq;
using ValteMex.Data.Query.Processor.PrePostConditions;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor;

internal class OrderByClauseConstantsRemover : ParseTreeDuplicator, IPreProcessorStep
{
    public void CheckPreConditions(SelectStatement processedStatement) { }

    public SelectStatement Process(SelectStatement select, PreProcessorState state)
    {
        if (select == null)
            throw new ArgumentNullException(nameof(select));

        return (SelectStatement)select.Accept(this);
    }

    internal override SwqlExpression Visit(OrderByClause orderByClause)
    {
        if (orderByClause?.Columns != null)
        {
            // A new clause is built only when at least one constant is present, keeping the row
            // window; otherwise the same instance is returned, so a caller comparing references
            // sees no change. If every column is constant, the new clause has no columns.
            if (orderByClause.Columns.Any(c => c.Expression.ExpressionKind == ExpressionKind.Constant))
                return new OrderByClause(orderByClause.Columns.Where(c => c.Expression.ExpressionKind != ExpressionKind.Constant), orderByClause.RowWindow);
        }
        return orderByClause;
    }

    public void CheckPostConditions(SelectStatement processedStatement)
    {
        if (processedStatement.OrderBy.IsDefined)
            processedStatement.OrderBy.Accept(new NoConstantsInOrderByClause());
    }
}
