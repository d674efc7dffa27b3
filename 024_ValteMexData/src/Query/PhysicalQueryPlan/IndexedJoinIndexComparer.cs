/*
 * Compares composite join keys position by position with per-type comparers, treating NULL as
 * unequal to everything, including NULL.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
	internal class IndexedJoinIndexComparer : IEqualityComparer<object[]>
	{
		private readonly IEqualityComparer<object>[] comparers;

		public IndexedJoinIndexComparer(IEqualityComparer<object>[] comparers)
		{
			if (comparers == null)
				throw new ArgumentNullException("comparers");

			this.comparers = comparers;
		}

		public bool Equals(object[] x, object[] y)
		{
			// Arrays whose length differs from the comparer count never match.
			if (x.Length != y.Length || x.Length != comparers.Length)
				return false;

			for (int i = comparers.Length - 1; i >= 0; i--)
			{
				if (x[i] == DBNull.Value || y[i] == DBNull.Value)
					return false;

				if (!comparers[i].Equals(x[i], y[i]))
					return false;
			}

			return true;
		}

		public int GetHashCode(object[] obj)
		{
			int code = 0;
			for (int i = Math.Min(comparers.Length, obj.Length) - 1; i >= 0; i--)
			{
				// Hashes the first min(comparers, key length) positions, last to first, wrapping
				// on overflow; DBNull positions still hash, though Equals rejects them.
				code = unchecked(code * 31 ^ comparers[i].GetHashCode(obj[i]));
			}

			return code;
		}
	}
}
