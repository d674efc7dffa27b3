/*
 * Declares the WCF contract for installing, removing and configuring the Uams client. It works
 * from a swoken and a pelnovoUrl. CheckSwokenValidity takes the same pair as InstallUamsClient, so
 * a swoken can be checked before installing. SetAccessToken takes only a swoken. Installation
 * details come back as name/value pairs.
 */
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.Orion.Core.Common.Enums;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    [ServiceContract(Name = "CoreBusinessLayerUamsClient", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerUamsClient
    {
        [OperationContract(Name = "InstallUamsClient")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void InstallUamsClient(string swoken, string pelnovoUrl);

        [OperationContract(Name = "UninstallUamsClient")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void UninstallUamsClient();

        [OperationContract(Name = "SetAccessToken")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void SetAccessToken(string swoken);

        /// <summary>
        /// A list of pairs keeps the order and allows repeated keys, unlike a dictionary. Values
        /// are typed as object.
        /// </summary>
        [OperationContract(Name = "GetUamsClientInstallationInfo")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        List<KeyValuePair<string, object>> GetUamsClientInstallationInfo();

        [OperationContract(Name = "CheckSwokenValidity")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        SwokenValidationResult CheckSwokenValidity(string swoken, string pelnovoUrl);
    }
}
