/*
 * Concrete proxy factory for the orchestrator business-layer service, supplying the
 * service-directory id and a lazily created single instance that the installer registers.
 */
using System;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Common
{
    public class OrchestratorsVeloCloudBusinessLayerProxyFactory : BusinessLayerProxyFactoryBase<IOrchestratorsVeloCloudBusinessLayerService>, IOrchestratorsVeloCloudBusinessLayerProxyFactory
    {
        public const string OrchestratorsVeloCloudBusinessLayerServiceId = "Orchestrators.VeloCloud.BusinessLayer";

        public static OrchestratorsVeloCloudBusinessLayerProxyFactory Instance { get => lazy.Value; }

        public override string BusinessLayerServiceId => OrchestratorsVeloCloudBusinessLayerServiceId;

        /// <summary>
        /// Lazy's default mode is thread-safe, so concurrent first reads of Instance get the same
        /// object.
        /// </summary>
        static readonly Lazy<OrchestratorsVeloCloudBusinessLayerProxyFactory> lazy = new Lazy<OrchestratorsVeloCloudBusinessLayerProxyFactory>(() => new OrchestratorsVeloCloudBusinessLayerProxyFactory());
    }
}
