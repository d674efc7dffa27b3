/*
 * Throws a ParserException for any entity expression outside FROM sources whose PropertyRef has a
 * null or empty OutputName. A nested SELECT clears the source flag while it is visited.
 */
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor.PrePostConditions
{
    internal class AllPropertyRefsHaveOutputNames : DefaultSwqlExpressionVisitor
    {
        private bool inSource = false;
        internal override void Visit(EntityExpression entityExpression)
        {
            // PropertyRef is read without a null test, so property refs are expected to be
            // assigned before this check runs.
            if (!inSource && string.IsNullOrEmpty(entityExpression.PropertyRef.OutputName))
            {
                throw new ParserException(string.Format("EntityExpression {0} does not have a PropertyRef with a valid OutputName.",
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
            bool outerStatement = inSource;
            inSource = false;
            base.Visit(statement);
            inSource = outerStatement;
        }
    }
}
