/*
 * Declares the WCF contract of the orchestrator business layer: checking login credentials and
 * listing device IP addresses for an orchestrator id. Both operations use NetDataContract
 * serialization and declare BusinessLayerFaultContract as their fault type.
 */
using ValteMex.JobEngine;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using ValteMex.Orion.Orchestrators.VeloCloud.Common.Models;
using ValteMex.Orion.ServiceDirectory.Wcf;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Common
{
    /// <summary>
    /// Name and Namespace fix the contract's identity on the wire, so renaming the C# interface
    /// alone does not change what clients and service must agree on.
    /// </summary>
    [ServiceContract(
        Name = "OrchestratorsVeloCloudBusinessLayer",
        Namespace = "http://schemas.valtemex.com/2016/Orion/OrchestratorsVeloCloud")]
    [I18N]
    [Hubble]
    public interface IOrchestratorsVeloCloudBusinessLayerService
        : IBusinessLayerService, IServiceDirectoryIntegration
    {
        [OperationContract(Name = "ValidateAuthentication")]
        [NetDataContractFormat]
        [FaultContract(typeof(BusinessLayerFaultContract))]
        LoginResult ValidateAuthentication(
            string endpoint,
            string userName,
            string password,
            string apiToken);

        [OperationContract(Name = "GetVelocloudDevicesIp")]
        [NetDataContractFormat]
        [FaultContract(typeof(BusinessLayerFaultContract))]
        List<string> GetVelocloudDevicesIp(int orchestratorId);

    }
}
