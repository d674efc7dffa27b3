/*
 * Rewrites calls named Avg, Sum, Count, Min or Max in a query tree into one column node that
 * carries the aggregate kind, and visits every other call normally. The call's first argument is
 * taken as a column node, and its aliases, name, ordinal and navigation path are copied; the
 * call's return type becomes the new node's type and result type.
 */
using System;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.ExpressionDefinition;
using ValteMex.InformationService.Linq.SWQL;


namespace ValteMex.InformationService.Linq.Helpers
{
    /// <summary>
    /// Transform Query expression to aggregate columns
    /// </summary>
    internal class AggregateTransformer : SwqlTreeVisitor
    {
        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            String methodName = node.Method.Name;
            if (methodName == "Avg"
                || methodName == "Sum"
                || methodName == "Count"
                || methodName == "Min"
                || methodName == "Max")
            {
                var column = node.Arguments[0] as ColumnExpression;                
                // Enum.Parse needs the method name to match an AggregateTypes member exactly, so
                // "Max" becomes AggregateTypes.Max.
                return new ColumnExpression(node.Type, column.TableAlias, column.ColumnAlias, column.Name, column.Ordinal)
                           {
                               Aggregate = (AggregateTypes)Enum.Parse(
                                   typeof(AggregateTypes), node.Method.Name), NavigationPath = column.NavigationPath,
                               ResultType = node.Type
                           };
            }

            return base.VisitMethodCall(node);
        }        
    }
}
