/*
 * Names a property in a subscription query by its qualified name; both Accept overloads dispatch
 * to the visitor's PropertyExpression overload, and the generic overload returns that visit's
 * result.
 */
using System.Diagnostics;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    /// <summary>
    /// An expression that represents a property in the query.
    /// </summary>
    public class PropertyExpression : SchemaObjectExpression
    {
        public PropertyExpression(QualifiedName name) 
            : base(name)
        {
        }

        [DebuggerHidden]
        public override void Accept(ExpressionVisitor expressionVisitor)
        {
            expressionVisitor.Visit(this);
        }

        [DebuggerHidden]
        public override T Accept<T>(ExpressionVisitor<T> expressionVisitor)
        {
            return expressionVisitor.Visit(this);
        }
    }
}
