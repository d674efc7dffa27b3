/*
 * Implements Ceiling, which rounds a numeric value up to a whole number in decimal. The result is
 * converted to the type given at construction, and DBNull passes through.
 */
using System;

using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class CeilingFunctionExpression : BaseFunctionExpression
    {
        public CeilingFunctionExpression(IExpression inputExpression, TypeInformation resultType)
            : base(FunctionExpressionType.Ceiling, resultType, inputExpression)
        {
            if (inputExpression == null)
            {
                throw new ArgumentNullException("inputExpression");
            }
        }

        public override string Name
        {
            get
            {
                return "Ceiling";
            }
        }

        public override object Evaluate(IToople tuple)
        {
            var value = this._argumentExpressions[0].Evaluate(tuple);

            // Rounds toward positive infinity, e.g. 2.1 becomes 3 and -2.1 becomes -2;
            // Convert.ToDecimal without a provider reads string input with the current culture.
            return value == DBNull.Value
                ? DBNull.Value
                : TypeHelper.ChangeType(Math.Ceiling(Convert.ToDecimal(value)), Type.ClrType);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override T Accept<T>(IQueryExpressionVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override void Accept(IQueryExpressionVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
