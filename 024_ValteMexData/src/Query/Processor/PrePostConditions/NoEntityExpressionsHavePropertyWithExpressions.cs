/*
 * Throws a ParserException when an entity expression points to a property that still has a
 * defining Expression, which is a computed property left unexpanded. Properties whose parent
 * entity is federated are skipped.
 */
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor.PrePostConditions
{
    internal class NoEntityExpressionsHavePropertyWithExpressions : DefaultSwqlExpressionVisitor
    {
        internal override void Visit(EntityExpression entityExpression)
        {
            if (entityExpression.PropertyRef != null
                && entityExpression.PropertyRef.Property != null
                && !entityExpression.PropertyRef.Parent.Entity.IsFederated
                && entityExpression.PropertyRef.Property.Expression != null)
            {
                throw new ParserException(string.Format("EntityExpression {0} is a computed property that has not been expanded.",
                    entityExpression));
            }
        }
    }
}
