using System;
using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    /// <summary>
    /// Interface for CoreBusinessLayerDependency Service
    /// </summary>
    [Audit]
    [I18N]
    [Hubble]
    [ServiceContract(Namespace = "http://schemas.vendor.example/2008/Core", Name = "CoreBusinessLayerDependency")]
    public interface ICoreBusinessLayerDependency
    {
        /// <summary>
        ///     Deletes Dependencies with given ids
        /// </summary>
        /// <returns>number of deleted Dependencies</returns>
        /// <param name="listIds">Listing of Ids</param>
        [OperationContract(Name = "DeleteDependencies")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Use IDependencyProxy class", true)]
        int DeleteDependencies(List<int> listIds);

        /// <summary>
        ///     Gets the Dependency
        /// </summary>
        /// <returns>the Dependency</returns>
        /// <param name="id">Id of Dependency</param>
        [OperationContract(Name = "GetDependency")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Use IDependencyProxy class", true)]
        Dependency GetDependency(int id);

        /// <summary>
        /// Updates Dependency
        /// </summary>
        [OperationContract(Name = "UpdateDependency")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        [Obsolete("Use IDependencyProxy instead", true)]
        void UpdateDependency(Dependency dependency);
    }
}
