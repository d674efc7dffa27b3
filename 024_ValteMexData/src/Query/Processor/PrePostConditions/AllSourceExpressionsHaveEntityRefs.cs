/*
 * Throws a ParserException for any FROM source without an EntityRef. Children are visited first,
 * so a source nested in a subquery is reported before its parent.
 */
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor.PrePostConditions
{
    internal class AllSourceExpressionsHaveEntityRefs : DefaultSwqlExpressionVisitor
    {
        internal override void Visit(SourceExpression source)
        {
            base.Visit(source);
            if (source.EntityRef == null)
            {
                throw new ParserException(string.Format("SourceExpression {0} does not have an EntityRef assigned.",
                    source));
            }
        }
    }
}
