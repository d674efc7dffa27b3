/*
 * Builds proxies to the business-layer service through a service-directory query aimed at the
 * primary engine. The engine IDs are read once, lazily, and cached for the life of the process.
 * Each Create call builds a fresh query and applies any retry settings. It also restricts
 * instances by whether the caller runs on the primary engine, and sets certificate authentication
 * on the WCF channel factory.
 */
using ValteMex.ApiProxyFactory;
using ValteMex.Orion.Channels.Security;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.ServiceDirectory;
using ValteMex.ServiceDirectory.Client.Contract;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace ValteMex.Netflow.Contracts
{
    public class BusinessLayerFactory : IBusinessLayerFactory
    {
        public const string ServiceId = "NTA.BusinessLayer";
        private const string IsLocalPropertyName = "isLocal";
        /// <summary>
        /// Lazy defaults to thread-safe, run-once initialization, so GetEngineInfo queries the
        /// database once; an exception it throws is cached and rethrown on later reads.
        /// </summary>
        private static readonly Lazy<EngineInfo> CachedEngineInfo = new(GetEngineInfo);

        private class EngineInfo
        {
            public int PrimaryEngineId { get; set; }
            public bool IsLocal { get; set; }
        }

        private static EngineInfo GetEngineInfo()
        {
            int primaryEngineId = EngineDAL.GetPrimaryEngineId();
            // Despite its name, this variable holds this process's own engine ID; IsLocal is true
            // when that ID equals the primary engine ID.
            int engineInfo = EngineDAL.GetMyEngineId();

            return new EngineInfo
            {
                PrimaryEngineId = primaryEngineId,
                IsLocal = (primaryEngineId == engineInfo)
            };
        }

        private static ServiceDirectoryQuery GetServiceDirectoryQuery(BusinessLayerFactoryParameters parameters)
        {
            EngineInfo engineInfo = CachedEngineInfo.Value;
            // A primary engine ID of 1 gives "engine:1".
            string engineInstanceId = $"engine:{engineInfo.PrimaryEngineId}";

            var query = new ServiceDirectoryQuery(ServiceId)
            {
                ServiceLogicalInstanceId = engineInstanceId,
                WcfChannelFactoryDecorator = WcfChannelFactorySetup
            };

            // Retry values left null do not touch the query's retry properties.
            if (parameters.RetryTimeout.HasValue)
            {
                query.ConnectionRetryTimeout = parameters.RetryTimeout.Value;
            }

            if (parameters.RetryAttemptDelay.HasValue)
            {
                query.ConnectionRetryAttemptDelay = parameters.RetryAttemptDelay.Value;
            }

            // Matches only service instances whose isLocal property equals this engine's IsLocal
            // value.
            query.ServiceInstancePropertyFilters.Add(IsLocalPropertyName, engineInfo.IsLocal);

            return query;
        }

        public IApiProxy<INTABusinessLayerService> Create()
        {
            // Passes empty parameters, so no retry settings are applied.
            return Create(new BusinessLayerFactoryParameters());
        }

        public IApiProxy<INTABusinessLayerService> Create(BusinessLayerFactoryParameters parameters)
        {
            return ServiceProxyFactory.Instance.CreateApiProxy<INTABusinessLayerService>(GetServiceDirectoryQuery(parameters));
        }

        /// <summary>
        /// Set as the query's WcfChannelFactoryDecorator; it changes only the factory's credentials
        /// and ignores the query result and endpoint.
        /// </summary>
        private static void WcfChannelFactorySetup(ChannelFactory channelFactory, QueryResult queryResult, ServiceEndpoint serviceEndpoint)
        {
            channelFactory.Credentials.ConfigureCertificateAuthentication();
        }
    }
}
