/*
 * Fails when any entity expression still refers to the named property. References whose parent
 * entity is federated are ignored.
 */
using System;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor.PrePostConditions
{
    internal class PropertyIsNotReferenced : DefaultSwqlExpressionVisitor
    {
        private readonly string propertyName;

        internal PropertyIsNotReferenced(string propertyName)
        {
            if(propertyName == null) throw new ArgumentNullException("propertyName");
            this.propertyName = propertyName;
        }

        internal override void Visit(EntityExpression entityExpression)
        {
            // Children are visited before the node, so nested references are reported first.
            base.Visit(entityExpression);
            if(entityExpression.PropertyRef != null
                && !entityExpression.PropertyRef.Parent.Entity.IsFederated
                && entityExpression.PropertyRef.Property != null
                && entityExpression.PropertyRef.Property.Name.Equals(propertyName))
            {
                throw new ParserException(string.Format("{0} property is still referenced by {1}", propertyName, entityExpression));
            }
        }
    }
}
