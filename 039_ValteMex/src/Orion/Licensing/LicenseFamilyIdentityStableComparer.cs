/*
 * Exposes the family-identity ordering of LicenseComparerBase as an IComparer, passing both
 * arguments straight through.
 */
using System.Collections.Generic;
using ValteMex.Orion.Licensing.Equivalence;

namespace ValteMex.Orion.Licensing
{
	public class LicenseFamilyIdentityStableComparer : LicenseComparerBase, IComparer<ILicenseFamilyIdentity>
	{
		public int Compare(ILicenseFamilyIdentity x, ILicenseFamilyIdentity y)
		{
			return CompareLicenseFamilyIdentity(x, y);
		}
	}
}
