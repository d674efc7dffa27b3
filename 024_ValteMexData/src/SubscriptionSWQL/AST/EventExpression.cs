/*
 * Represents an event, optionally tied to a schema object subject, and dispatches to a visitor's
 * EventExpression overload.
 */
using System;
using System.Diagnostics;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public class EventExpression : Expression
    {
        public EventExpression( SchemaObjectExpression subject, Event @event )
        {
            if ( subject == null )
                throw new ArgumentNullException( "subject" );
            Subject = subject;
            Event = @event;
        }

        /// <summary>
        /// This constructor leaves Subject null, while the other one rejects a null subject;
        /// visitors must test Subject before using it.
        /// </summary>
        public EventExpression( Event @event )
        {
            Event = @event;
        }

        public SchemaObjectExpression Subject { get; private set; }

        public Event Event { get; private set; }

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
