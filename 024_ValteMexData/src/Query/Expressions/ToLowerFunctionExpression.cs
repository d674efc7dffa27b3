using System;

using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
	/// <summary>
	/// Represents a SWQL "ToLower" function expression. 
	/// </summary>
	internal class ToLowerFunctionExpression : BaseFunctionExpression
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ToLowerFunctionExpression"/> class.
		/// </summary>
		/// <param name="inputExpression">Expression to convert to lower case.</param>
		public ToLowerFunctionExpression(IExpression inputExpression)
			: base(FunctionExpressionType.ToLower, TypeInformation.String, new IExpression[] { inputExpression })
		{
			if (inputExpression == null) { throw new ArgumentNullException("inputExpression"); }
		}

		/// <summary>
		/// Gets the SWQL function name.
		/// </summary>
		/// <value>The SWQL function name.</value>
		public override string Name
		{
			get { return "ToLower"; }
		}

		/// <summary>
		/// Evaluates the expression.
		/// </summary>
		/// <param name="tuple">Input tuple.</param>
		/// <returns>Evaluated result.</returns>
		public override object Evaluate(IToople tuple)
		{
			// DBNull passes through unchanged; any other value is converted using the invariant
			// culture before lowering.
			object input = this._argumentExpressions[0].Evaluate(tuple);

			if (input == DBNull.Value)
			{
				return input;
			}

			// ToLowerInvariant gives the same result regardless of the server culture.
			return Convert.ToString(input, System.Globalization.CultureInfo.InvariantCulture).ToLowerInvariant();
		}
	}
}
