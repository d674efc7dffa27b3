/*
 * Carries the maximum latency of a WITHIN clause as a TimeSpan and has no child expressions;
 * Accept dispatches to the visitor, and ParseTreeDuplicator returns instances unchanged.
 */
using System;
using System.Diagnostics;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public class WithinClause : Expression
    {
        /// <summary>
        /// Any TimeSpan is accepted, including zero or negative values, because no range check is
        /// done here.
        /// </summary>
        public WithinClause(TimeSpan maxLatency)
        {
            this.MaxLatency = maxLatency;
        }

        /// <summary>
        /// Gets the WITHIN parameter specifying the maximum allowed latency.
        /// </summary>
        /// <value>The latency.</value>
        public TimeSpan MaxLatency { get; private set; }
        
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
