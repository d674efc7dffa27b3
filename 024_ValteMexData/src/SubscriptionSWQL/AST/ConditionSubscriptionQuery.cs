/*
 * Holds a condition subscription built from a required condition clause and an optional include
 * list, and reports its kind as ConditionSubscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public class ConditionSubscriptionQuery : SubscriptionQuery
    {
        public ConditionSubscriptionQuery( ConditionClause conditionClause, IEnumerable<IncludeExpression> includeExpressions)
        {
            // The clause is required because visitors call ConditionClause.Accept without a null
            // test.
            if ( conditionClause == null )
                throw new ArgumentNullException("conditionClause");

            ConditionClause = conditionClause;
            // Includes are copied into a read-only collection; a null argument leaves the property
            // unassigned here.
            if ( includeExpressions != null )
                IncludeExpressions = new ReadOnlyCollection<IncludeExpression>(includeExpressions.ToArray());
        }

        public override SubscriptionType SubscriptionType
        {
            get { return SubscriptionType.ConditionSubscription; }
        }

        public ConditionClause ConditionClause { get; private set; }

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
