/*
 * Represents an entity reference bound to a nested subscription key; it is an EntityExpression
 * with a required key.
 */
using System;
using System.Diagnostics;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public class NestedSubscriptionExpression : EntityExpression
    {
        public NestedSubscriptionExpression( string nestedSubscriptionKey, QualifiedName name ) : base(name)
        {
            if ( nestedSubscriptionKey == null )
                throw new ArgumentNullException( "nestedSubscriptionKey" );

            NestedSubscriptionKey = nestedSubscriptionKey;
        }

        public string NestedSubscriptionKey { get; private set; }

        [DebuggerHidden]
        public override void Accept( ExpressionVisitor expressionVisitor )
        {
            // Overriding Accept sends the node to the visitor's NestedSubscriptionExpression
            // overload rather than the EntityExpression one it would otherwise inherit.
            expressionVisitor.Visit(this);
        }

        [DebuggerHidden]
        public override T Accept<T>( ExpressionVisitor<T> expressionVisitor )
        {
            return expressionVisitor.Visit(this);
        }
    }
}
