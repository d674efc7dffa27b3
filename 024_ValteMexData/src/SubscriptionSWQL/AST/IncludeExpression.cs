/*
 * Wraps one expression named in an include list, with an optional alias, and dispatches to a
 * visitor's IncludeExpression overload.
 */
using System;
using System.Diagnostics;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public class IncludeExpression : Expression
    {
        public IncludeExpression(Expression expression)
        {
            if ( expression == null )
                throw new ArgumentNullException( "expression" );

            Expression = expression;
        }

        /// <summary>
        /// Runs the one-argument constructor first, so the null check on expression also applies
        /// here; the alias itself may be null.
        /// </summary>
        public IncludeExpression(Expression expression, string alias) : this(expression)
        {
            Alias = alias;
        }

        public Expression Expression { get; private set; }

        public string Alias { get; private set; }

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

        public override string ToString()
        {
            // Reads the wrapped expression as a PropertyExpression and returns the FullName of its
            // name.
            return ((PropertyExpression) Expression).Name.FullName;
        }
    }
}
