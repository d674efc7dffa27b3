/*
 * Declares the WCF contract for net object metadata: GetNetObjectTypes returns a NetObjectTypes
 * model and GetNetObjectData returns a string-to-string dictionary, and both operations take no
 * arguments.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
	/// <exclude />
	[ServiceContract(Name = "CoreBusinessLayerNetObject", Namespace = "http://schemas.valtemex.com/2008/Core")]
	[AuditAttribute]
	[Hubble]
	[I18N]
	public interface ICoreBusinessLayerNetObject
    {
		[OperationContract(Name = "GetNetObjectTypes")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		NetObjectTypes GetNetObjectTypes();

		[OperationContract(Name = "GetNetObjectData")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		Dictionary<string, string> GetNetObjectData();
    }
}
