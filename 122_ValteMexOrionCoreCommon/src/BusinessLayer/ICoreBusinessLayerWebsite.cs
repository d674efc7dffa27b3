/*
 * Declares a WCF contract that reports whether HTTPS is used, returns the site address and updates
 * server name, IP address and port. Its three operations share signatures with same-named members
 * of IWebsitesDAL.
 */
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer;

[ServiceContract(Namespace = "http://schemas.valtemex.com/2008/Core", Name = "CoreBusinessLayerWebsite")]
[ValteMex.Orion.Core.Common.Proxy.Audit.Audit]
[ValteMex.Orion.Core.Common.Proxy.Hubble.Hubble]
[ValteMex.Orion.Core.Common.Proxy.I18N.I18N]
public interface ICoreBusinessLayerWebsite
{
	[OperationContract(Name = "IsHttpsUsed")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	bool IsHttpsUsed();

	[OperationContract(Name = "GetSiteAddress")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	string GetSiteAddress();

	[OperationContract(Name = "UpdateWebsiteInfo")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	void UpdateWebsiteInfo(string serverName, string ipAddress, int port);
}
