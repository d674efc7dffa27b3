using System;

using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
	/// <summary>
	/// Determines whether the left URI is lexically equivalent to the right URI.
	/// </summary>
	internal class UriEqualsFunctionExpression : BaseFunctionExpression
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UriEqualsFunctionExpression"/> class.
		/// </summary>
		public UriEqualsFunctionExpression(IExpression lhs, IExpression rhs)
			: base(FunctionExpressionType.UriEquals, TypeInformation.Int32, new IExpression[] { lhs, rhs })
		{ }

		/// <summary>
		/// Evaluates the expression.
		/// </summary>
		/// <param name="tuple">Input tuple.</param>
		/// <returns>Evaluated result.</returns>
		public override object Evaluate(IToople tuple)
		{
			var leftVal = this._argumentExpressions[0].Evaluate(tuple);
			var rightVal = this._argumentExpressions[1].Evaluate(tuple);

			// Any NULL operand gives 0 (not equal) instead of NULL.
			if (DBNull.Value.Equals(leftVal) || DBNull.Value.Equals(rightVal)
				|| leftVal == null || rightVal == null)
				return 0;

			var uriLeft = leftVal.ToString();
			var uriRight = rightVal.ToString();

			return UriEquals(uriLeft, uriRight);
		}

		/// <summary>
		/// URI equals
		/// </summary>
		/// <param name="lhs">Left-hand side operand.</param>
		/// <param name="rhs">Right-hand side operand.</param>
		/// <returns>The result of evaluating.</returns>
		internal static int UriEquals(string lhs, string rhs)
		{
			// Identical URIs apart from case are always equal, whatever their scheme.
			if (lhs.Equals(rhs, StringComparison.OrdinalIgnoreCase))
				return 1;
			
			if(lhs.StartsWith("swis://./", StringComparison.OrdinalIgnoreCase) || rhs.StartsWith("swis://./", StringComparison.OrdinalIgnoreCase))
			{
				// we can assume that these are site-relative URIs, they must be exact except for case
				// find the third '/'
				if (lhs.Length < 7 || rhs.Length < 7)
					return 0;
				var lhslen = lhs.IndexOf('/', 7); 
				var rhslen = rhs.IndexOf('/', 7);
				var lhssub = lhs.Length - lhslen;
				var rhssub = rhs.Length - rhslen;
				// The tails after the third slash must be the same length and match ignoring case.
				if(lhssub != rhssub)  // same len?
					return 0;
				if(string.Compare(lhs, lhslen, rhs, rhslen, Math.Max(lhssub, rhssub), StringComparison.OrdinalIgnoreCase) != 0)
					return 0;				
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Salted hash for URI values order and count, ignoring case
		/// </summary>
		/// <param name="uri">The URI to hash.</param>
		/// <returns>An int that is the salted hash</returns>
		internal static int UriGetHashCode(string uri)
		{
			if (uri.Length < 7)
				return 0;
			var start = uri.IndexOf('/', 7); // position of the 3rd slash in the URI
			var hash = 0;
				for (var i = start + 1; i < uri.Length; i++) // for each character after the 3rd slash
				{
					// Only non-letter characters contribute, so URIs that differ only by letter
					// case hash the same. Each term mixes in the position after the third slash,
					// so the order of those characters matters.
					if(!char.IsLetter(uri, i))
						hash = (hash * 11) + ((uri[i].GetHashCode() * 3) + i - start);					
				}
			return hash;
		}

		/// <summary>
		/// Gets the SWQL function name.
		/// </summary>
		/// <value>The SWQL function name.</value>
		public override string Name
		{
			get { return "UriEquals"; }
		}
	}
}
