/*
 * Splits licenses into commercial and evaluation. Exactly two license types count as commercial,
 * and every other type, including any type added later, counts as evaluation.
 */
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Utils.Extensions
{
    public static class LicenseDetailModelExtension
    {
        public static bool IsCommercial(this LicenseDetailModel license)
        {
            return license.LicenseType == LicenseTypeEnum.Commercial ||
                   license.LicenseType == LicenseTypeEnum.CommercialWithoutQotd;
        }

        public static bool IsEval(this LicenseDetailModel license)
        {
            return !IsCommercial(license);
        }
    }
}
