/*
 * Represents the NULL literal as a ConstantExpression built through its protected constructor, so
 * Value stays null.
 */
using System.Diagnostics;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    /// <summary>
    /// Expression representing the keyword NULL
    /// </summary>
    public class NullConstantExpression : ConstantExpression
    {
        [DebuggerHidden]
        public override void Accept( ExpressionVisitor expressionVisitor )
        {
            // Passing this as the derived type reaches the NullConstantExpression overload, not
            // the ConstantExpression one.
            expressionVisitor.Visit( this );
        }

        [DebuggerHidden]
        public override T Accept<T>( ExpressionVisitor<T> expressionVisitor )
        {
            return expressionVisitor.Visit( this );
        }
    }
}
