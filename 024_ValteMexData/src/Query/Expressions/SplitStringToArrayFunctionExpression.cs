using ValteMex.Data.Utility;
using System;

namespace ValteMex.Data.Query.Expressions
{
    /// <summary>
    /// Represents a SWQL "SplitStringToArray" function expression.
    /// </summary>
    /// <remarks>
    /// This expression is not supposed to be used directly in SWQL and will
    /// not be accepted by the SWQL parser; it is solely used by the parser 
    /// to model non-static Calculated Column SNMP properties.
    /// </remarks>
    internal class SplitStringToArrayFunctionExpression : BaseFunctionExpression
    {
        /// <summary>
        /// Wraps the static Separator as an array for the String.Split overload that takes string
        /// separators. It is captured at construction, so later changes to Separator affect only
        /// new instances.
        /// </summary>
        private readonly string[] SeparatorArray = new string[] { Separator };
        /// <summary>
        /// Initializes a new instance of the <see cref="SplitStringToArrayFunctionExpression"/>
        /// </summary>
        /// <param name="inputExpression">The Separated String.</param>
        /// <param name="targetType">The <see cref="TypeInformation"/> of the field the function is attached to.</param>
        public SplitStringToArrayFunctionExpression(IExpression inputExpression, TypeInformation targetType)
            : base(FunctionExpressionType.SplitStringToArray, targetType, new IExpression[] {inputExpression})
        {
            if (inputExpression == null) { throw new ArgumentNullException("inputExpression"); }
        }

        /// <summary>
        /// Gets the SWQL function name.
        /// </summary>
        /// <value>The SWQL function name.</value>
        public override string Name
        {
            get { return "SplitStringToArray"; }
        }

        /// <summary>
        /// Evaluates the expression.
        /// </summary>
        /// <param name="tuple">Input tuple.</param>
        /// <returns>Evaluated result.</returns>
        public override object Evaluate(IToople tuple)
        {
            object inputTargetObject = this._argumentExpressions[0].Evaluate(tuple);

            // DBNull passes through unchanged so NULL propagates.
            if (inputTargetObject == DBNull.Value)
            {
                return inputTargetObject;
            }
            // A value that is already an array is returned as is and is not split a second time.
            if (inputTargetObject.GetType().IsArray)
            {
                return inputTargetObject;
            }

            // StringSplitOptions.None keeps empty entries, so "a" + separator + separator + "b"
            // yields three elements, the middle one empty.
            return inputTargetObject.ToString().Split(SeparatorArray, StringSplitOptions.None);
        }
        public static string Separator = Constants.SplitStringToArrayFunctionSeparator;
    }
}
