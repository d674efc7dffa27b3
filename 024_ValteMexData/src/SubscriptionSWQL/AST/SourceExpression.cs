/*
 * Holds one source of a condition clause: a required entity plus an optional alias, WITHIN clause
 * and correlation expression, all fixed after construction; Accept dispatches to the visitor's
 * SourceExpression overload.
 */
using System.Diagnostics;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public class SourceExpression : Expression
    {
        public SourceExpression(EntityExpression entity, string alias, WithinClause withinClause, Expression correlationExpression)
        {
            if (entity == null)
            {
                throw new System.ArgumentNullException("entity");
            }

            this.Entity = entity;
            this.Alias = alias;
            this.WithinClause = withinClause;
            this.CorrelationExpression = correlationExpression;
        }

        #region Public properties

        public EntityExpression Entity { get; private set; }
        /// <summary>
        /// Alias is stored as given and may be null; ParseTreeDuplicator copies it unchanged
        /// whenever it rebuilds a source.
        /// </summary>
        public string Alias { get; private set; }
        public WithinClause WithinClause { get; private set; }
        public Expression CorrelationExpression { get; private set; }
        
        #endregion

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
