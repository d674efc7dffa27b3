/*
 * Represents a call of a named function with a sequence of argument expressions, both required,
 * and dispatches to a visitor's FunctionExpression overload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public class FunctionExpression : Expression
    {
        public FunctionExpression( string functionName, IEnumerable<Expression> arguments)
        {
            if ( functionName == null )
                throw new ArgumentNullException( "functionName" );
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            FunctionName = functionName;
            // The argument sequence is kept as passed rather than copied. A lazy sequence is
            // therefore enumerated again on each walk, and changes to a source list show through.
            Arguments = arguments;
        }

        public string FunctionName { get; private set; }
        public IEnumerable<Expression> Arguments { get; private set; }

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
