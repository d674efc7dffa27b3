using System;

using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
	/// <summary>
	/// Represents a SWQL "ToUpper" function expression. 
	/// </summary>
	internal class ToUpperFunctionExpression : BaseFunctionExpression
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ToUpperFunctionExpression"/> class.
		/// </summary>
		/// <param name="inputExpression">Expression to convert to uppercase.</param>
		public ToUpperFunctionExpression(IExpression inputExpression)
			: base(FunctionExpressionType.ToUpper, TypeInformation.String, new IExpression[] { inputExpression })
		{
			if (inputExpression == null) { throw new ArgumentNullException("inputExpression"); }
		}

		/// <summary>
		/// Gets the SWQL function name.
		/// </summary>
		/// <value>The SWQL function name.</value>
		public override string Name
		{
			get { return "ToUpper"; }
		}

		/// <summary>
		/// Evaluates the expression.
		/// </summary>
		/// <param name="tuple">Input tuple.</param>
		/// <returns>Evaluated result.</returns>
		public override object Evaluate(IToople tuple)
		{
			// DBNull passes through unchanged; any other value is converted using the invariant
			// culture before uppercasing.
			object input = this._argumentExpressions[0].Evaluate(tuple);

			if (input == DBNull.Value)
			{
				return input;
			}

			// ToUpperInvariant gives the same result regardless of the server culture.
			return Convert.ToString(input, System.Globalization.CultureInfo.InvariantCulture).ToUpperInvariant();
		}
	}
}
