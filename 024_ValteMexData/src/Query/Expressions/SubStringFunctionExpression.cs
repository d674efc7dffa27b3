using System;

using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
	/// <summary>
	/// Represents a SWQL "SubString" function expression. 
	/// </summary>
	internal class SubStringFunctionExpression : BaseFunctionExpression
	{		
		/// <summary>
		/// Initializes a new instance of the <see cref="SubStringFunctionExpression"/> class.
		/// </summary>
		/// <param name="expression">Expression to get the substring from.</param>
		/// <param name="position">Position from which to begin the substring.</param>
		/// <param name="length">Length of the substring.</param>
		public SubStringFunctionExpression(IExpression expression, IExpression position, IExpression length)
			: base(FunctionExpressionType.SubString, TypeInformation.String, new IExpression[] { expression, position, length })
		{
			if (expression == null) 
				throw new ArgumentNullException("expression");

			if (position == null) 
				throw new ArgumentNullException("position");

			if (length == null) 
				throw new ArgumentNullException("length");
		}

		/// <summary>
		/// Gets the SWQL function name.
		/// </summary>
		/// <value>The SWQL function name.</value>
		public override string Name
		{
			get { return "SubString"; }
		}

		/// <summary>
		/// Evaluates the expression.
		/// </summary>
		/// <param name="tuple">Input tuple.</param>
		/// <returns>Evaluated result.</returns>
		public override object Evaluate(IToople tuple)
		{
			object input = this._argumentExpressions[0].Evaluate(tuple);
			object position = this._argumentExpressions[1].Evaluate(tuple);
			object length = this._argumentExpressions[2].Evaluate(tuple);

			string inputString = string.Empty;

			// Equals is called on the value itself, so a null (rather than DBNull) input would
			// throw here.
			if (input.Equals(DBNull.Value))
				return input;

			inputString = Convert.ToString(input, System.Globalization.CultureInfo.InvariantCulture);

			int intPosition = Convert.ToInt32(position);
			int intLength = Convert.ToInt32(length);
			// Positions are one-based. A start before 1 shortens the length by the part that falls
			// before the string: position -1 with length 5 gives length 3 from position 1.
			if (intPosition < 1)
			{
				intLength = Math.Max((intPosition + intLength - 1), 0);
				intPosition = 1;
			}
			// The length is clamped so the result ends at the last character: for "abcdef",
			// position 4 and length 10 give length 3, which is "def".
			if (intPosition + intLength > inputString.Length)
				intLength = inputString.Length - intPosition + 1;

			// SubString is one based; positions beyond the end fall back to 1
			intPosition = (intPosition > inputString.Length) ? 1 : intPosition;
			// A negative length, from a negative argument or from the clamping above, becomes an
			// empty result instead of an exception.
			intLength = (intLength < 0) ? 0 : intLength;

			return inputString.Substring(intPosition - 1, intLength);
		}
	}
}
