/*
 * Declares a one-operation WCF contract that returns module license filters as
 * IEnumerable<ModuleLicenseFilter>; because the result crosses the wire, the client receives
 * serialized data rather than a lazily evaluated sequence.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    /// <exclude />
    [ServiceContract(Name = "CoreBusinessLayerModuleLicenseFilter", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [AuditAttribute]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerModuleLicenseFilter
    {
        [OperationContract(Name = "GetModuleLicenseFilters")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        IEnumerable<ModuleLicenseFilter> GetModuleLicenseFilters();
    }
}
