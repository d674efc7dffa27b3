/*
 * Declares the WCF service contract for listing, reading, creating, updating and deleting external
 * website entries keyed by an integer ID. CreateExternalWebsite hands back an int, while
 * UpdateExternalWebsite and DeleteExternalWebsite return nothing, so a caller of those two learns
 * of failure only through a CoreFaultContract fault.
 */
using System.ServiceModel;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
	/// <exclude />
	[ServiceContract(Name = "CoreBusinessLayerExternalWebsite", Namespace = "http://schemas.valtemex.com/2008/Core")]
	[AuditAttribute]
	[Hubble]
	[I18N]
	public interface ICoreBusinessLayerExternalWebsite
	{
		/// <summary>
		/// The list comes back as the ExternalWebsites model type, not a generic collection.
		/// </summary>
		[OperationContract(Name = "GetExternalWebsites")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		ExternalWebsites GetExternalWebsites();

		[OperationContract(Name = "GetExternalWebsite")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		ExternalWebsite GetExternalWebsite(int id);

		[OperationContract(Name = "CreateExternalWebsite")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		int CreateExternalWebsite(ExternalWebsite site);

		[OperationContract(Name = "UpdateExternalWebsite")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		void UpdateExternalWebsite(ExternalWebsite site);

		[OperationContract(Name = "DeleteExternalWebsite")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		void DeleteExternalWebsite(int id);
	}
}
