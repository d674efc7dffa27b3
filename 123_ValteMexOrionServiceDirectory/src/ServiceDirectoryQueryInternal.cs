/*
 * Library-level query that adds the WCF decorators and the engine identity to the base query's
 * fields. Create copies each property of a public query into a new instance. Because the
 * constructor is private, Create is the only way to build one. Filters are copied entry by entry
 * into the base class's filter dictionary.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using ValteMex.ApiProxyFactory.ServiceDirectory.Contract;
using ValteMex.ServiceDirectory.Client.Contract;

namespace ValteMex.Orion.ServiceDirectory
{
    internal sealed class ServiceDirectoryQueryInternal : ValteMex.ApiProxyFactory.ServiceDirectory.Contract.ServiceDirectoryQuery
    {
        public static ServiceDirectoryQueryInternal Create(ServiceDirectoryQuery query)
        {
            // The source query is dereferenced without a null check, so a null query throws
            // NullReferenceException.
            var queryInt = new ServiceDirectoryQueryInternal(query.ServiceId)
            {
                WcfChannelFactoryDecorator = query.WcfChannelFactoryDecorator,
                WcfChannelDecorator = query.WcfChannelDecorator,
                AmbiguousResultsResolver = query.AmbiguousResultsResolver,
                ConnectionRetryAttemptDelay = query.ConnectionRetryAttemptDelay,
                ConnectionRetryTimeout = query.ConnectionRetryTimeout,
                ServiceLogicalInstanceId = query.ServiceLogicalInstanceId,
                EngineIdentity = query.EngineIdentity,
            };

            // Iterating the public property creates the source query's filter dictionary if it was
            // still null. Add throws if the target already holds one of the keys.
            foreach (var filter in query.ServiceInstancePropertyFilters)
            {
                queryInt.ServiceInstancePropertyFilters.Add(filter.Key, filter.Value);
            }

            return queryInt;
        }

        private ServiceDirectoryQueryInternal(string serviceId) : base(serviceId)
        {
        }

        public Action<ChannelFactory, QueryResult, ServiceEndpoint> WcfChannelFactoryDecorator { get; set; }

        public Action<IClientChannel, QueryResult> WcfChannelDecorator { get; set; }

        public int EngineIdentity { get; set; }
    }
}
