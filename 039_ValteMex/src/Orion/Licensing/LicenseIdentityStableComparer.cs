using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Licensing
{
	/// <summary>
	/// Comparer to have stable order on ILicenseIdentity.
	/// License data sources does not have necessarily stable order of licences (for example SWIS).
	/// It is needed for discovering if modules license set has changed.
	/// </summary>
	public class LicenseIdentityStableComparer : LicenseFamilyIdentityStableComparer, IComparer<ILicenseIdentity>
	{
		/// <summary>
		/// Throws on null instead of ordering it. Family order comes first and the activation key
		/// breaks ties, giving the same sequence whatever order the source supplies.
		/// </summary>
		public int Compare(ILicenseIdentity x, ILicenseIdentity y)
		{
			if (x == null)
			{
				throw new ArgumentNullException(nameof(x));
			}

			if (y == null)
			{
				throw new ArgumentNullException(nameof(y));
			}

			int orderByParentCompare = base.Compare(x, y);
			if (orderByParentCompare != 0)
			{
				return orderByParentCompare;
			}

			int orderByActivationKeyCompare = CompareActivationKey(x.LicenseKey, y.LicenseKey);
			return orderByActivationKeyCompare;
		}
	}
}
