/*
 * Declares a WCF contract for working with Windows services named in a list. It returns
 * string-keyed dictionaries of display names or WindowsServiceRestartState values, and it can
 * restart the listed services. RestartServices returns nothing, so restart progress is visible
 * only through GetServicesStates.
 */
using ValteMex.Orion.Core.Common.CentralizedSettings;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer;

[ServiceContract(Namespace = "http://schemas.valtemex.com/2008/Core", Name = "CoreBusinessLayerWindowsServices")]
[ValteMex.Orion.Core.Common.Proxy.Audit.Audit]
[ValteMex.Orion.Core.Common.Proxy.Hubble.Hubble]
[ValteMex.Orion.Core.Common.Proxy.I18N.I18N]
public interface ICoreBusinessLayerWindowsServices
{
	[OperationContract(Name = "GetServicesDisplayNames")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	Dictionary<string, string> GetServicesDisplayNames(List<string> servicesNames);

	[OperationContract(Name = "GetServicesStates")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	Dictionary<string, WindowsServiceRestartState> GetServicesStates(List<string> servicesNames);

	[OperationContract(Name = "RestartServices")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	void RestartServices(List<string> servicesNames);
}
