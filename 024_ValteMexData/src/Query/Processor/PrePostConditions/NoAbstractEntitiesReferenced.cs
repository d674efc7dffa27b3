/*
 * Rejects a FROM source bound to an abstract entity unless every property it references is final;
 * sources with no entity pass. Children are visited first, so nested subquery sources are checked
 * before the outer one.
 */
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor.PrePostConditions
{
    internal class NoAbstractEntitiesReferenced : DefaultSwqlExpressionVisitor
    {
        internal override void Visit(SourceExpression source)
        {
            base.Visit(source);

            if (source.EntityRef.Entity != null && source.EntityRef.Entity.IsAbstract && !source.EntityRef.AllReferencedPropertiesAreFinal())
            {
                throw new ParserException(string.Format("SourceExpression {0} references an abstract entity.",
                    source));
            }
        }
    }
}
