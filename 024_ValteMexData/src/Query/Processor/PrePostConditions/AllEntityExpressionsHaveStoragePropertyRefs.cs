/*
 * Throws a ParserException when an entity expression outside FROM sources and ORDER BY columns has
 * a PropertyRef that is not a StoragePropertyRefWrapper and not of kind StorageColumn,
 * ComputedExpression or SubQuery. Two flags record whether the walk is inside a source or a sort
 * column. A nested SELECT clears the source flag while it is visited.
 */
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor.PrePostConditions
{
    internal class AllEntityExpressionsHaveStoragePropertyRefs : DefaultSwqlExpressionVisitor
    {
        private bool inSource = false;
        private bool inOrderBy = false;

        internal override void Visit(EntityExpression entityExpression)
        {
            // Kind is read directly on PropertyRef, so every checked entity expression is expected
            // to have a PropertyRef already.
            if (!inSource && !inOrderBy && !(entityExpression.PropertyRef is StoragePropertyRefWrapper) && entityExpression.PropertyRef.Kind != PropertyRefKind.StorageColumn
                && entityExpression.PropertyRef.Kind != PropertyRefKind.ComputedExpression
                && entityExpression.PropertyRef.Kind != PropertyRefKind.SubQuery)
            {
                throw new ParserException(string.Format("EntityExpression {0} does not have a StoragePropertyRef assigned.",
                    entityExpression));
            }
        }

        internal override void Visit(OrderByColumn sortColumn)
        {
            inOrderBy = true;
            base.Visit(sortColumn);
            inOrderBy = false;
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
