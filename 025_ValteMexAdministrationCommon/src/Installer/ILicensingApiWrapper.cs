/*
 * Contract listing license details: either all licenses, or only product and bundle licenses.
 */
using System.Collections.Generic;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Common.Installer
{
    public interface ILicensingApiWrapper
    {
        IEnumerable<LicenseDetailModel> GetAllLicenses();
        IEnumerable<LicenseDetailModel> GetProductAndBundleLicenses();
    }
}
