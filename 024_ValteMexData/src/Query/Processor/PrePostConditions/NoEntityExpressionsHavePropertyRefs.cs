/*
 * Throws a ParserException for any entity expression that already has a PropertyRef, wherever it
 * appears, FROM sources included. Nodes below an entity expression are not visited.
 */
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor.PrePostConditions
{
    internal class NoEntityExpressionsHavePropertyRefs : DefaultSwqlExpressionVisitor
    {
        internal override void Visit(EntityExpression entityExpression)
        {
            if (entityExpression.PropertyRef != null)
            {
                throw new ParserException(string.Format("EntityExpression {0} has a PropertyRef assigned when it should not.",
                    entityExpression));
            }
        }
    }
}
