/*
 * Declares the WCF contract for linking a user to a remote account and reading data through that
 * link. The data covers license and maintenance summaries, maintenance status entries and support
 * cases. Every operation takes a username. ConfigureUserWebIntegration sends a client ID and
 * password and returns a RemoteAccessToken, and GetUserWebIntegrationToken returns the same type.
 * IsUserWebIntegrationAvailable answers with a bool, and DisableUserWebIntegration returns
 * nothing.
 */
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using ValteMex.Orion.Core.Models.WebIntegration;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    [ServiceContract(Name = "CoreBusinessLayerWebIntegration", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerWebIntegration
    {
        [OperationContract(Name = "GetUserWebIntegrationToken")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        ValteMex.Orion.Core.Models.WebIntegration.RemoteAccessToken GetUserWebIntegrationToken(string username);

        [OperationContract(Name = "IsUserWebIntegrationAvailable")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool IsUserWebIntegrationAvailable(string username);

        [OperationContract(Name = "DisableUserWebIntegration")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void DisableUserWebIntegration(string username);

        /// <summary>
        /// Returns the same token type as GetUserWebIntegrationToken, so a caller gets a token
        /// straight from configuring without a second call.
        /// </summary>
        [OperationContract(Name = "ConfigureUserWebIntegration")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        ValteMex.Orion.Core.Models.WebIntegration.RemoteAccessToken ConfigureUserWebIntegration(string username, string clientId, string clientPassword);

        [OperationContract(Name = "GetLicenseAndMaintenanceSummary")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        LicenseAndManagementInfo GetLicenseAndMaintenanceSummary(string username);

        /// <summary>
        /// Returns the maintenance status entries for the given user as an enumerable rather than a
        /// single summary object.
        /// </summary>
        [OperationContract(Name = "GetMaintenanceInfoFromCustomerPortal")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        IEnumerable<MaintenanceStatus> GetMaintenanceInfoFromCustomerPortal(string username);

        [OperationContract(Name = "GetSupportCases")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        IEnumerable<SupportCase> GetSupportCases(string username);
    }
}
