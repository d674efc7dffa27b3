/*
 * Represents an operator applied to two operand expressions and passes itself to a visitor's
 * BinaryExpression overload.
 */
using System;
using System.Diagnostics;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public class BinaryExpression : Expression
    {
        public BinaryExpression( Operator @operator, Expression left, Expression right )
        {
            // Both operands are required so that visitors can walk LeftOperand and RightOperand
            // without null tests.
            if ( left == null )
                throw new ArgumentNullException( "left" );

            if ( right == null )
                throw new ArgumentNullException( "right" );

            Operator = @operator;
            LeftOperand = left;
            RightOperand = right;
        }

        public Operator Operator { get; private set; }
        public Expression LeftOperand { get; private set; }
        public Expression RightOperand { get; private set; }

        [DebuggerHidden]
        public override void Accept( ExpressionVisitor expressionVisitor )
        {
            // Here this has the static type BinaryExpression, so overload resolution picks the
            // matching Visit overload at compile time; that is how each node reaches its own
            // handler.
            expressionVisitor.Visit(this);
        }

        [DebuggerHidden]
        public override T Accept<T>( ExpressionVisitor<T> expressionVisitor)
        {
            return expressionVisitor.Visit(this);
        }

    }
}
