/*
 * Declares the WCF contract for network device lookups, each scoped by a list of limitation IDs.
 * It returns full Node lists and ID-to-name maps for a CorePageType, device type pairs and vendor
 * names.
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
	[ServiceContract(Name = "CoreBusinessLayerNetworkDevice", Namespace = "http://schemas.valtemex.com/2008/Core")]
	[AuditAttribute]
	[Hubble]
	[I18N]
	public interface ICoreBusinessLayerNetworkDevice
	{
		[OperationContract(Name = "GetNetworkDevices")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		List<Node> GetNetworkDevices(CorePageType pageType, List<int> limitationIDs);

		[OperationContract(Name = "GetNetworkDeviceNamesForPage")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		Dictionary<int, string> GetNetworkDeviceNamesForPage(CorePageType pageType, List<int> limitationIDs);

		/// <summary>
		/// Differs from GetNetworkDeviceNamesForPage only by the added includeBasic flag, and has
		/// its own wire name.
		/// </summary>
		[OperationContract(Name = "GetDeviceNamesForPage")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		Dictionary<int, string> GetDeviceNamesForPage(CorePageType pageType, List<int> limitationIDs, bool includeBasic);

		/// <summary>
		/// Takes no page type and is scoped only by the limitation IDs, returning a
		/// string-to-string map.
		/// </summary>
		[OperationContract(Name = "GetNetworkDeviceTypes")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		Dictionary<string, string> GetNetworkDeviceTypes(List<int> limitationIDs);

		[OperationContract(Name = "GetAllVendors")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		List<string> GetAllVendors(List<int> limitationIDs);
	}
}
