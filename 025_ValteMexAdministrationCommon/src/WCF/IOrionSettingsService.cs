/*
 * Declares a WCF contract that reads server settings: the primary website address, main poller
 * opt-in, scalability engine count, server role, OIP ids and stored server certificates.
 */
using System;
using System.ServiceModel;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Common.WCF
{
    [ServiceContract]
    public interface IOrionSettingsService
    {
        [OperationContract]
        string GetPrimaryOrionWebsiteAddress();

        [OperationContract]
        bool IsMainPolerOptedIn();

        [OperationContract]
        ScalabilityEnginesCount GetNumberOfInstalledScalabilityEngines();

        [OperationContract]
        ServerRole GetServerRole();

        [OperationContract]
        Guid GetCentralizedUpgradeSessionOipId();

        [OperationContract]
        Guid GetOipIdForMachine();

        [OperationContract]
        CertificateResult GetServerCertificates();

        /// <summary>
        /// With the error flag set to true, any compiled call to this method is a compile error,
        /// even though it stays in the contract; GetServerCertificate2 returns a StoredCertificate
        /// instead of raw bytes.
        /// </summary>
        [OperationContract]
        [Obsolete("Use GetServerCertificate2", true)]
        byte[] GetServerCertificate(string key, string thumbprint);

        [OperationContract]
        StoredCertificate GetServerCertificate2(string key, string thumbprint);
    }
}
