/*
 * Declares a one-operation WCF contract, Blow, which takes a bool flag, an exception type name as
 * a string and a message string and returns a bool, with failures declared as CoreFaultContract
 * faults.
 */
using System.ServiceModel;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
	/// <exclude />
	[ServiceContract(Name = "CoreBusinessLayerFault", Namespace = "http://schemas.valtemex.com/2008/Core")]
	[AuditAttribute]
	[Hubble]
	[I18N]
	public interface ICoreBusinessLayerFault
	{
		[OperationContract(Name = "Blow")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		bool Blow(bool generateException, string exceptionType, string message);
	}
}
