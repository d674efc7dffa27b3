/*
 * A Boolean-typed expression node of kind Null whose Evaluate ignores the tuple and always returns
 * true. Its Accept overloads pass it to the visitor overload for NullExpression.
 */
#region Using Directives

using System.Diagnostics;

#endregion

namespace ValteMex.Data.Query.Expressions
{
    internal class NullExpression : Expression, INullExpression
    {
        public NullExpression()
            : base(Utility.TypeInformation.Boolean, ExpressionType.Null)
        {}

        public override object Evaluate(IToople tuple)
        {
            return true;
        }

        [DebuggerStepThrough]
        public override T Accept<T>(IQueryExpressionVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        [DebuggerStepThrough]
        public override void Accept(IQueryExpressionVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
