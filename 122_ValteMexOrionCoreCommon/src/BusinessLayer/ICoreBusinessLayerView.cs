/*
 * Offers a single WCF operation that returns the summary and details views as one Views object,
 * with the same Audit, Hubble and I18N attributes as the other contracts here.
 */
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using System.ServiceModel;


namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    [ServiceContract(Name = "CoreBusinessLayerView", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerView
    {
        [OperationContract(Name = "GetSummaryDetailsViews")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Views GetSummaryDetailsViews();
    }
}
