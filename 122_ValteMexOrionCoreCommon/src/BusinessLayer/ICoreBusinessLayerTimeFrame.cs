/*
 * Reads time frame definitions over WCF, either all of them or the core set, each optionally
 * narrowed by a name.
 */
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    [ServiceContract(Name = "CoreBusinessLayerTimeFrame", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerTimeFrame
    {
        /// <summary>
        /// The null default is filled in by the C# compiler at the call site, not by WCF. A proxy
        /// generated from metadata sees an ordinary parameter.
        /// </summary>
        [OperationContract(Name = "GetAllTimeFrames")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        List<TimeFrame> GetAllTimeFrames(string timeFrameName = null);
        
        [OperationContract(Name = "GetCoreTimeFrames")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        List<TimeFrame> GetCoreTimeFrames(string timeFrameName = null);
    }
}
