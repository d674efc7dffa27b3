/*
 * Declares a WCF contract for WMI work on a host, given an IP plus a plain user name and password.
 * It checks access and reads a system name. It also stores and fetches UsernamePasswordCredential
 * records by integer ID. InsertWmiCredential returns int?, so callers must handle a null result
 * instead of reading it as an ID.
 */
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer;

[ServiceContract(Namespace = "http://schemas.valtemex.com/2008/Core", Name = "CoreBusinessLayerWmi")]
[ValteMex.Orion.Core.Common.Proxy.Audit.Audit]
[ValteMex.Orion.Core.Common.Proxy.Hubble.Hubble]
[ValteMex.Orion.Core.Common.Proxy.I18N.I18N]
public interface ICoreBusinessLayerWmi
{
	[OperationContract(Name = "ValidateWMI")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	bool ValidateWMI(string ip, string userName, string password);

	/// <summary>
	/// Takes the same inputs as ValidateWMI and adds an out string, which WCF returns in the reply
	/// alongside the bool.
	/// </summary>
	[OperationContract(Name = "ValidateWMIWithErrorMessage")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	bool ValidateWMIWithErrorMessage(string ip, string userName, string password, out string localizedErrorMessage);

	[OperationContract(Name = "InsertWmiCredential")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	int? InsertWmiCredential(UsernamePasswordCredential credential, string owner);

	[OperationContract(Name = "GetWmiCredential")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	UsernamePasswordCredential GetWmiCredential(int credentialID);

	[OperationContract(Name = "GetWmiSysName")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	string GetWmiSysName(string ip, string userName, string password);
}
