/*
 * Provides comparisons for license equivalence: product names and activation keys compare
 * ordinally and ignore case, and family identities order by name and then by version.
 */
using System;

using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Orion.Licensing.Equivalence
{
    public abstract class LicenseComparerBase
    {
        protected int CompareLicenseFamilyIdentity(ILicenseFamilyIdentity x, ILicenseFamilyIdentity y)
        {
            var cr1 = StringComparer.OrdinalIgnoreCase.Compare(x.ProductName, y.ProductName);
            // Version decides only when the names tie, and it is negated so the higher
            // LicenseVersion sorts first: versions 3 and 5 give -(3.CompareTo(5)) = 1.
            return cr1 != 0 ? cr1 : -x.LicenseVersion.CompareTo(y.LicenseVersion);
        }

        protected int CompareActivationKey(string xActivationKey, string yActivationKey)
        {
            return StringComparer.OrdinalIgnoreCase.Compare(xActivationKey, yActivationKey);
        }
    }
}
