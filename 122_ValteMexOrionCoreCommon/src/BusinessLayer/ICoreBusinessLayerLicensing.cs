/*
 * Declares the WCF licensing contract: GetLicenseSWID returns a string, and ActivateOfflineLicense
 * takes a file path as a string and returns a bool, with errors from either declared as
 * CoreFaultContract faults.
 */
using System.ServiceModel;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
	/// <exclude />
	[ServiceContract(Name = "CoreBusinessLayerLicensing", Namespace = "http://schemas.valtemex.com/2008/Core")]
	[AuditAttribute]
	[Hubble]
	[I18N]
	public interface ICoreBusinessLayerLicensing
	{
		[OperationContract(Name = "GetLicenseSWID")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		string GetLicenseSWID();

		[OperationContract(Name = "ActivateOfflineLicense")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		bool ActivateOfflineLicense(string fileNamePath);
	}
}
