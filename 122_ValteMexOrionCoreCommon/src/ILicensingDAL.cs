/*
 * Data access contract for license records, a default license filter, and filtering hidden
 * evaluation licenses in a supplied list.
 */
using System.Collections.Generic;
using ValteMex.Licensing.Framework;

namespace ValteMex.Orion.Core.Common
{
    public interface ILicensingDAL
    {
        IEnumerable<string> DefaultLicenseFilter { get; }

        LicenseInfoModel[] GetLicenses();

        bool FilterHiddenEvalLicenses(List<LicenseInfoModel> evalLicenses);
    }
}
