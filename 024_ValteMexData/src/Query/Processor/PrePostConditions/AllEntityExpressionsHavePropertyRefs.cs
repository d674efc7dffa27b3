/*
 * Walks a SWQL tree and throws a ParserException for any entity expression outside a FROM source
 * that has no PropertyRef. The base visit is not called, so nodes below an entity expression are
 * not checked.
 */
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor.PrePostConditions
{
    internal class AllEntityExpressionsHavePropertyRefs : DefaultSwqlExpressionVisitor
    {
        private bool inSource = false;
        internal override void Visit(EntityExpression entityExpression)
        {
            if (!inSource && entityExpression.PropertyRef == null)
            {
                throw new ParserException(string.Format("EntityExpression {0} does not have a PropertyRef assigned.",
                    entityExpression));
            }
        }

        internal override void Visit(SourceExpression source)
        {
            inSource = true;
            base.Visit(source);
            inSource = false;
        }

        internal override void Visit(SelectStatement statement)
        {
            // Saves the flag so that a subquery used as a source is checked in full, then restores
            // it for the rest of the enclosing source.
            bool outerStatement = inSource;
            inSource = false;
            base.Visit(statement);
            inSource = outerStatement;
        }
    }
}
