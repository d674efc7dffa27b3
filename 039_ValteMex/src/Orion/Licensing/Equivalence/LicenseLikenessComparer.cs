/*
 * Decides whether two license likeness models describe the same kind of license by checking family
 * identity, then module status, then additional-blanket status, and finally the whitelisted
 * feature keys that each model exposes.
 */
using System;
using System.Linq;

using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Orion.Licensing.Equivalence
{
    internal class LicenseLikenessComparer : LicenseComparerBase, ILicenseLikenessComparer
    {
        public bool IsAlike<T>(LicenseLikenessModel<T> x, LicenseLikenessModel<T> y) where T : ILicenseDetail
        {
            var xm = x ?? throw new ArgumentNullException(nameof(x));
            var ym = y ?? throw new ArgumentNullException(nameof(y));

            // Any nonzero result, from either the product name or the version, means the two
            // licenses belong to different families.
            if (CompareLicenseFamilyIdentity(xm.FamilyIdentity, ym.FamilyIdentity) != 0)
            {
                return false;
            }

            var xIsModule = xm.IsOrionModule;
            var yIsModule = ym.IsOrionModule;

            if (xIsModule != yIsModule)
            {
                return false;
            }
            // Both flags are equal at this point, so true means both licenses are modules, and
            // that counts as alike without looking at features.
            if (xIsModule)
            {
                return true;
            }

            // If only one side is an additional blanket, the check falls through to the feature
            // comparison.
            if (xm.IsAdditionalBlanket && ym.IsAdditionalBlanket)
            {
                return true;
            }

            // The model has already filtered and sorted the features, so two licenses that list
            // the same keys in a different order still compare equal.
            return xm.Features.SequenceEqual(ym.Features);
        }
    }
}
