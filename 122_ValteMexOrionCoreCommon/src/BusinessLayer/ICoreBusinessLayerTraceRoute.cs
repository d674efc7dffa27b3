/*
 * Offers a single WCF operation that traces the route to a host given by name or IP address and
 * returns a TracerouteResult.
 */
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    [ServiceContract(Name = "CoreBusinessLayerTraceRoute", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerTraceRoute
    {
        [OperationContract(Name = "TraceRoute")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        TracerouteResult TraceRoute(string destinationHostNameOrIpAddress);
    }
}
