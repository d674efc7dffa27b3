/*
 * Declares a WCF service contract for managing web resources and their name/value properties.
 * Every operation has an explicit wire name, uses NetDataContractFormat and can report a
 * CoreFaultContract fault. Resources are addressed by integer IDs: InsertNewResource returns an
 * int, and the property operations are keyed by resource ID plus property name or filter string.
 */
using ValteMex.Orion.Core.Common.Models;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer;

/// <summary>
/// The contract Namespace and Name are set explicitly, so renaming the interface or its methods
/// does not change what clients bind to.
/// </summary>
[ServiceContract(Namespace = "http://schemas.valtemex.com/2008/Core", Name = "CoreBusinessLayerWebResource")]
[ValteMex.Orion.Core.Common.Proxy.Audit.Audit]
[ValteMex.Orion.Core.Common.Proxy.Hubble.Hubble]
[ValteMex.Orion.Core.Common.Proxy.I18N.I18N]
public interface ICoreBusinessLayerWebResource
{
	[OperationContract(Name = "GetSpecificResources")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	WebResources GetSpecificResources(int viewID, string queryFilterString);

	[OperationContract(Name = "DeleteResource")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	void DeleteResource(int resourceId);

	[OperationContract(Name = "DeleteResourceProperties")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	void DeleteResourceProperties(int resourceId);

	[OperationContract(Name = "InsertNewResource")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	int InsertNewResource(WebResource resource, int viewID);

	[OperationContract(Name = "InsertNewResourceProperty")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	void InsertNewResourceProperty(int resourceID, string propertyName, string propertyValue);

	[OperationContract(Name = "UpdateResourceProperty")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	void UpdateResourceProperty(int resourceID, string propertyName, string propertyValue);

	[OperationContract(Name = "GetSpecificResourceProperty")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	string GetSpecificResourceProperty(int resourceID, string queryFilterString);
}
