/*
 * Walks a SWQL tree and throws a ParserException for any entity expression outside a FROM source
 * that has neither a PropertyRef nor a NavigationPropertyRef.
 */
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor.PrePostConditions
{
    internal class AllEntityExpressionsHavePropertyRefsOrNavPropRefs : DefaultSwqlExpressionVisitor
    {
        private bool inSource = false;
        /// <summary>
        /// The base visit is not called, so expressions nested below an entity expression are never
        /// checked.
        /// </summary>
        internal override void Visit(EntityExpression entityExpression)
        {
            if (!inSource && entityExpression.PropertyRef == null && entityExpression.NavigationPropertyRef == null)
            {
                throw new ParserException(string.Format("EntityExpression {0} does not have a PropertyRef or NavigationPropertyRef assigned.",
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
            // A SELECT nested in a source clears the flag while it is visited, so its own entity
            // expressions are checked.
            bool outerStatement = inSource;
            inSource = false;
            base.Visit(statement);
            inSource = outerStatement;
        }
    }
}
