/*
 * Exposes the syslog severity and facility lookup tables as a small WCF contract.
 */
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using System.Collections.Specialized;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    [ServiceContract(Name = "CoreBusinessLayerSyslog", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerSyslog
    {
        /// <summary>
        /// StringDictionary stores keys in lowercase and matches them case-insensitively, so
        /// callers should not rely on the original key casing.
        /// </summary>
        [OperationContract(Name = "GetSeverities")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        StringDictionary GetSeverities();

        [OperationContract(Name = "GetFacilities")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        StringDictionary GetFacilities();
    }
}
