/*
 * Offline license handling: offline keys per license or product family, license deletion,
 * deactivation receipts given a saveToFile path, content loading and URLs per destination.
 * IOfflineInternalManagement separately exposes evaluation expiry against a reference license.
 */
using ValteMex.Licensing.Gen4.Models;
using System.Collections.Generic;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    public interface IOfflineInternalManagement
    {
        bool ExpireEvaluation(ILicenseDetail referenceLicense);
    }

    public interface IOfflineManagement
    {
        string GetOfflineKey(ILicenseDetail license);

        string GetOfflineKey(string productFamily);
        
        bool DeleteLicense(ILicenseDetail license);

        [NotNull]
        IEnumerable<OfflineDeactivationReceipt> GetDeactivationReceipts(IEnumerable<ILicenseDetail> licenses, string saveToFile);

        IEnumerable<LoadLicenseResult> LoadContent(string fileContent);

        string GetUrl(ILicenseDetail license, UrlDestination destination);
    }
}
