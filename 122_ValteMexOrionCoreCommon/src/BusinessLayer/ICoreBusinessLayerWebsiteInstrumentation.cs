/*
 * Declares a one-operation WCF contract that accepts a batch of PerformanceMeasurement items to
 * save. Because the parameter is an IEnumerable, a lazy sequence is enumerated when the message is
 * serialized.
 */
using ValteMex.Orion.Core.Common.Instrumentation;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer;

[ServiceContract(Namespace = "http://schemas.valtemex.com/2008/Core", Name = "CoreBusinessLayerWebsiteInstrumentation")]
[ValteMex.Orion.Core.Common.Proxy.Audit.Audit]
[ValteMex.Orion.Core.Common.Proxy.Hubble.Hubble]
[ValteMex.Orion.Core.Common.Proxy.I18N.I18N]
public interface ICoreBusinessLayerWebsiteInstrumentation
{
	[OperationContract(Name = "SaveWebPerformanceMeasurements")]
	[NetDataContractFormat]
	[FaultContract(typeof(CoreFaultContract))]
	void SaveWebPerformanceMeasurements(IEnumerable<PerformanceMeasurement> measurements);
}
