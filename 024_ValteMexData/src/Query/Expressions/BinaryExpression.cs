/*
 * Holds the two operands shared by binary nodes such as arithmetic and comparison. It exposes them
 * as concrete Expression, and also as IExpression through explicit interface members.
 */
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal abstract class BinaryExpression : Expression, IBinaryExpression
    {
        protected readonly Expression lhs;
        protected readonly Expression rhs;

        protected BinaryExpression(ExpressionType exprType, Expression lhs, Expression rhs, TypeInformation type)
            : base(type, exprType)
        {
            // Rejecting nulls here lets subclasses evaluate lhs and rhs without null checks.
            ArgumentCheck.NotNull(lhs, "lhs");
            ArgumentCheck.NotNull(rhs, "rhs");

            this.lhs = lhs;
            this.rhs = rhs;
        }

        public Expression LeftOperand { get { return this.lhs; } }
        public Expression RightOperand { get { return this.rhs; } }

        IExpression IBinaryExpression.LeftOperand { get { return this.lhs; } }
        IExpression IBinaryExpression.RightOperand { get { return this.rhs; } }
    }
}
