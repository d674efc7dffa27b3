using System;
using System.Diagnostics;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    /// <summary>
    /// An expression composed of a unary operator and an operand.
    /// </summary>
    public class UnaryExpression : Expression
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UnaryExpression"/> class.
        /// </summary>
        /// <param name="operator">The unary operator.</param>
        /// <param name="operand">The operand.</param>
        public UnaryExpression(UnaryOperator @operator, Expression operand)
        {
            // A null operand is rejected, which is why the duplicator returns null instead of
            // building a unary node when the operand is pruned.
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }

            this.Operator = @operator;
            this.Operand = operand;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the unary operator.
        /// </summary>
        /// <value>The unary operator.</value>
        public UnaryOperator Operator { get; private set; }

        /// <summary>
        /// Gets the operand.
        /// </summary>
        /// <value>The operand.</value>
        public Expression Operand { get; private set; }

        #endregion

        #region Expression implementation

        /// <summary>
        /// Dispatches to the visitor overload for UnaryExpression.
        /// </summary>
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

        #endregion
    }
}
