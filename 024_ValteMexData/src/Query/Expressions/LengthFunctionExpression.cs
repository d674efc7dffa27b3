/*
 * Computes the character count of a string argument as an Int32 query function. Evaluate evaluates
 * the single argument against the tuple. DBNull passes through unchanged, a string yields its
 * Length, and any other value raises ArgumentException.
 */
#region Using Directives

using System;
using System.Globalization;

#endregion

namespace ValteMex.Data.Query.Expressions
{
    internal class LengthFunctionExpression : BaseFunctionExpression
    {
        public LengthFunctionExpression(IExpression inputExpression)
            : base(FunctionExpressionType.Length, Utility.TypeInformation.Int32, inputExpression)
        {
            if (inputExpression == null)
                throw new ArgumentNullException("inputExpression");
        }

        public override string Name
        {
            get { return "Length"; }
        }

        public override object Evaluate(IToople tuple)
        {
            object inputValue = (_argumentExpressions[0]).Evaluate(tuple);
            // DBNull is returned as is, so a missing input stays null instead of becoming 0.
            if (inputValue == DBNull.Value)
                return inputValue;
            else if (inputValue is String)
            {
                String inputString = Convert.ToString(inputValue, CultureInfo.InvariantCulture);
                return inputString.Length;
            }
            throw new ArgumentException("Len function requires a string parameter", "tuple.value");
        }
    }
}
