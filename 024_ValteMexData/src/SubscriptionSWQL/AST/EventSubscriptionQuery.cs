/*
 * Holds an event subscription: a required indication type name with an optional condition and an
 * optional include list. It reports its kind as EventSubscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public class EventSubscriptionQuery : SubscriptionQuery
    {
        /// <summary>
        /// Condition and includes default to null, so new EventSubscriptionQuery(name) builds a
        /// subscription with neither.
        /// </summary>
        public EventSubscriptionQuery(QualifiedName indicationType, Expression condition = null, IEnumerable<IncludeExpression> includeExpressions = null)
        {
            if ( indicationType == null )
                throw new ArgumentNullException( "indicationType" );

            IndicationType = indicationType;
            // Includes are copied into a read-only collection; when null is passed, the property
            // is not assigned here.
            if ( includeExpressions != null )
                IncludeExpressions = new ReadOnlyCollection<IncludeExpression>(includeExpressions.ToArray());

            Condition = condition;
        }

        public override SubscriptionType SubscriptionType
        {
            get { return SubscriptionType.EventSubscription; }
        }

        public QualifiedName IndicationType { get; private set; }

        public Expression Condition { get; private set; }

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
