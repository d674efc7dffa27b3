/*
 * Declares the VMware contract. All four operations are marked Obsolete with the error flag set,
 * so any C# code that calls them through this interface fails to compile. Each operation still
 * carries its OperationContract attribute and stays part of the service contract.
 */
using ValteMex.Orion.Core.Common.Models;
using ValteMex.VIM.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    [ServiceContract(Name = "CoreBusinessLayerVMWare", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerVMWare
    {
        [OperationContract(Name = "GetAllVMwareServiceURIs")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("removed", true)]
        List<ServiceURI> GetAllVMwareServiceURIs();

        [OperationContract(Name = "GetVMwareCredential")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("removed", true)]
        VMCredential GetVMwareCredential(long vmwareCredentialsID);

        /// <summary>
        /// The wire name "InsertUpdateVMHostNodeByVMHostNode" differs from the C# method name.
        /// Clients on the wire see only the former.
        /// </summary>
        [OperationContract(Name = "InsertUpdateVMHostNodeByVMHostNode")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("removed", true)]
        void InsertUpdateVMHostNode(VMHostNode node);

        [OperationContract(Name = "GetVMHostNode")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("removed", true)]
        VMHostNode GetVMHostNode(int nodeId);
    }
}
