/*
 * Builds WCF API proxies for a business-layer service found through the service directory. Create
 * picks the engine to target, builds a directory query keyed by the subclass's
 * BusinessLayerServiceId, attaches a decorator that sets certificate authentication on the
 * channel, and hands the query to the shared ServiceProxyFactory. Subclasses supply only the
 * service id.
 */
using ValteMex.ApiProxyFactory;
using ValteMex.Orion.Channels.Security;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.ServiceDirectory;
using System;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Common
{
    public abstract class BusinessLayerProxyFactoryBase<TBusinessLayerSevice> : IBusinessLayerProxyFactory<TBusinessLayerSevice>
        where TBusinessLayerSevice : class, IBusinessLayerService
    {
        public abstract string BusinessLayerServiceId { get; }

        public IApiProxy<TBusinessLayerSevice> Create() => Create(engineId: 0);

        public IApiProxy<TBusinessLayerSevice> Create(int engineId)
        {
            ServiceDirectoryQuery serviceDirectoryQuery = this.GetServiceDirectoryQuery(engineId);

            return ServiceProxyFactory.Instance.CreateApiProxy<TBusinessLayerSevice>(serviceDirectoryQuery);
        }

        private ServiceDirectoryQuery GetServiceDirectoryQuery(int engineId)
        {
            int engineIdPriority1 = engineId;
            // Read even when engineId is given, because the isLocal filter compares the chosen
            // engine with this one.
            int engineIdPriority2 = EngineDAL.GetMyEngineId();

            // Fallback order is the requested engine, then this engine, then the primary engine.
            // Example: Create(0) on engine 3 gives engine:3 with isLocal true; Create(5) on engine
            // 3 gives engine:5 with isLocal false; with this engine's id 0 and primary 1 it gives
            // engine:1 with isLocal false.
            if (engineIdPriority1 == 0)
            {
                engineIdPriority1 = engineIdPriority2;
                if (engineIdPriority1 == 0)
                {
                    engineIdPriority1 = EngineDAL.GetPrimaryEngineId();
                }
            }

            var serviceDirectoryQuery = new ServiceDirectoryQuery(this.BusinessLayerServiceId)
            {
                ServiceLogicalInstanceId = $"engine:{engineIdPriority1}",
                WcfChannelFactoryDecorator = ChannelFactoryDecorator,
                ServiceInstancePropertyFilters =
                {
                    { "isLocal", engineIdPriority1 == engineIdPriority2 }
                }
            };

            return serviceDirectoryQuery;
        }

        /// <summary>
        /// Skipped when the factory or its credentials are null.
        /// </summary>
        private void ChannelFactoryDecorator(System.ServiceModel.ChannelFactory channelFactory, ValteMex.ServiceDirectory.Client.Contract.QueryResult queryResult, System.ServiceModel.Description.ServiceEndpoint serviceEndpoint)
        {
            if (channelFactory?.Credentials != null)
            {
                #pragma warning disable CS0618 // Type or member is obsolete
                channelFactory.Credentials.ConfigureCertificateAuthentication();
                #pragma warning restore CS0618 // Type or member is obsolete
            }
        }
    }
}
