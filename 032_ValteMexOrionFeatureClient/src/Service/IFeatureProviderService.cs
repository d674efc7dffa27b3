/*
 * WCF service contract for fetching the feature names allowed under a server license context. Its
 * single operation uses NetDataContract serialization and reports failures as CoreFaultContract
 * faults. The interface also extends IDisposable.
 */
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.Orion.Feature.Client.Service
{
    [ServiceContract(Name = "FeatureProviderService", Namespace = "http://schemas.valtemex.com/2016/Orion/FeatureProvider")]
    [Audit]
    [I18N]
    public interface IFeatureProviderService : IDisposable
    {
        [OperationContract(Name = "GetFeatures")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        IEnumerable<string> GetFeatures(OrionServerLicenseContext featureSet);
    }
}
