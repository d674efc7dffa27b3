/*
 * Represents a reference to an entity by qualified name. It passes the name to the
 * SchemaObjectExpression base and dispatches to a visitor's EntityExpression overload.
 */
using System.Diagnostics;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public class EntityExpression : SchemaObjectExpression
    {
        public EntityExpression( QualifiedName name) : base(name)
        {
        }

        [DebuggerHidden]
        public override void Accept( ExpressionVisitor expressionVisitor )
        {
            expressionVisitor.Visit(this);
        }

        [DebuggerHidden]
        public override T Accept<T>( ExpressionVisitor<T> expressionVisitor )
        {
            return expressionVisitor.Visit(this);
        }
    }
}
