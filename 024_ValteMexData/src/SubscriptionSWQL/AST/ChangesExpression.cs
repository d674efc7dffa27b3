/*
 * Represents a Changes(property) call in a subscription expression tree. It stores a non-null
 * property name, and both Accept forms dispatch to the visitor's Visit overload for this type.
 */
using System;

//Implements the Changes function for subscriptions

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public class ChangesExpression : Expression
    {
        public ChangesExpression(string propertyName)
        {
            if (propertyName == null)
                throw new ArgumentNullException("propertyName");
            PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }

        public override void Accept(ExpressionVisitor expressionVisitor)
        {
            expressionVisitor.Visit(this);
        }

        public override T Accept<T>(ExpressionVisitor<T> expressionVisitor)
        {
            return expressionVisitor.Visit(this);
        }
    }
}
