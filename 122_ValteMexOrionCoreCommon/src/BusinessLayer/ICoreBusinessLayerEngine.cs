using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    /// <summary>
    /// Interface for CoreBusinessLayerEngine Service
    /// </summary>
    [Audit]
    [I18N]
    [Hubble]
    [ServiceContract(Namespace = "http://schemas.vendor.example/2008/Core", Name = "CoreBusinessLayerEngine")]
    public interface ICoreBusinessLayerEngine
    {
        /// <summary>
        /// Gets list of Engines 
        /// <para>outer Dictionary - K: group / V: inner Dictionary</para>
        /// <para>inner Dictionary - K: EngineID / V: ServerName</para>
        /// </summary>
        [OperationContract(Name = "GetEngines")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Dictionary<string, Dictionary<int, string>> GetEngines();

        /// <summary>
        /// Deletes the engine
        /// </summary>
        [OperationContract(Name = "DeleteEngine")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void DeleteEngine(int engineID);
    }
}
