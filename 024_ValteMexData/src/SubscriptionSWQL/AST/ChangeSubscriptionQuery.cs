/*
 * Holds a parsed change subscription: a required entity type, an optional include list, condition
 * and within clause, and a retroactive flag. Its SubscriptionType override reports the kind as
 * ChangeSubscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public class ChangeSubscriptionQuery : SubscriptionQuery
    {
        public ChangeSubscriptionQuery( QualifiedName entityType, IEnumerable<IncludeExpression> includeExpressions, Expression condition, bool retroactive, WithinClause withinClause )
        {
            if ( entityType == null )
                throw new ArgumentNullException( "entityType" );

            EntityType = entityType;
            // The include list is copied into a read-only collection, so later changes to the
            // caller's sequence do not show. When null is passed, the property is not assigned
            // here, which is why visitors test it for null.
            if ( includeExpressions != null )
                IncludeExpressions = new ReadOnlyCollection<IncludeExpression>(includeExpressions.ToArray());

            Condition = condition;
            Retroactive = retroactive;
            WithinClause = withinClause;
        }

        public override SubscriptionType SubscriptionType
        {
            get { return SubscriptionType.ChangeSubscription; }
        }

        public QualifiedName EntityType { get; private set; }

        public Expression Condition { get; private set; }

        public bool Retroactive { get; private set; }

        public WithinClause WithinClause { get; private set; }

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
