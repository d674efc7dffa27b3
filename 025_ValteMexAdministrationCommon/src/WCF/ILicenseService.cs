/*
 * Declares a WCF contract that returns license details: all, available, and product-and-bundle
 * licenses as LicenseDetailModel sequences, assigned licenses as SeLicenseDetailModel, and whether
 * IsHostInHaPool holds.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Common.WCF
{
    [ServiceContract]
    public interface ILicenseService
    {
        [OperationContract]
        IEnumerable<LicenseDetailModel> GetAllLicenses();
        [OperationContract]
        IEnumerable<SeLicenseDetailModel> AssignedLicenses();

        [OperationContract]
        IEnumerable<LicenseDetailModel> GetAvailableLicenses();

        [OperationContract]
        IEnumerable<LicenseDetailModel> GetProductAndBundleLicenses();

        [OperationContract]
        bool IsHostInHaPool();
    }
}
