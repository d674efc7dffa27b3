using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common
{

	/// <summary>
	/// Compare Strings
	/// </summary>
	public sealed class NaturalStringComparer : IComparer<String>
	{
		#region IComparer<String> Members

		/// <summary>
		/// Compares the two specified a.
		/// </summary>
		/// <param name="a">A.</param>
		/// <param name="b">The b.</param>
		/// <returns></returns>
		public int Compare(string a, string b)
		{
			// Logical ordering treats digit runs as numbers, so "Node2" sorts before "Node10".
			return UnsafeNativeMethods.StrCmpLogicalW(a, b);
		}

		#endregion
	}
}
