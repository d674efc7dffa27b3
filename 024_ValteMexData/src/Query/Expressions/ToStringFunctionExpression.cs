using System;

using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
	/// <summary>
	/// Represents a SWQL "ToString" function expression. 
	/// </summary>
	internal class ToStringFunctionExpression : BaseFunctionExpression
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ToStringFunctionExpression"/> class.
		/// </summary>
		/// <param name="inputExpression">Expression to convert to a string</param>
		public ToStringFunctionExpression(IExpression inputExpression)
			: base(FunctionExpressionType.ToString, TypeInformation.String, new IExpression[] { inputExpression })
		{
			if (inputExpression == null) { throw new ArgumentNullException("inputExpression"); }
		}

		/// <summary>
		/// Gets the SWQL function name.
		/// </summary>
		/// <value>The SWQL function name.</value>
		public override string Name
		{
			get { return "ToString"; }
		}

		/// <summary>
		/// Evaluates the expression.
		/// </summary>
		/// <param name="tuple">Input tuple.</param>
		/// <returns>Evaluated result.</returns>
		public override object Evaluate(IToople tuple)
		{
			object input = this._argumentExpressions[0].Evaluate(tuple);

			// NULL is propagated as DBNull rather than turned into text.
			if (input == DBNull.Value)
			{
				return input;
			}

			// Formattable values such as numbers and dates use the invariant culture, so 1.5
			// always becomes "1.5" and never "1,5".
			if (input is IFormattable)
			{
				return ((IFormattable)input).ToString(null, System.Globalization.CultureInfo.InvariantCulture);
			}

			return input.ToString();
		}
	}
}
