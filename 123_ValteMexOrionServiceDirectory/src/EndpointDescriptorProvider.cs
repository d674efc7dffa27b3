/*
 * Turns a directory query result into an endpoint descriptor for the proxy factory, and accepts
 * only net.tcp descriptors. The descriptor from the result is changed in place and returned. It
 * gets wrappers around the query's WCF decorators that pass the directory result to them, plus the
 * query's engine identity.
 */
using System;
using ValteMex.ApiProxyFactory.ServiceDirectory;
using ValteMex.Orion.ServiceDirectory.Wcf;
using ValteMex.ServiceDirectory.Client.Contract;

namespace ValteMex.Orion.ServiceDirectory
{
    internal class EndpointDescriptorProvider : EndpointDescriptorProvider<ServiceDirectoryQueryInternal>
    {
        public EndpointDescriptorProvider(IServiceDirectoryClient serviceDirectoryClient) : base(
            serviceDirectoryClient)
        {
        }

        protected override ApiProxyFactory.IEndpointDescriptor CreateEndpointDescriptor(
            ServiceDirectoryQueryInternal serviceDirectoryQuery, QueryResult queryResult)
        {
            if (queryResult.ConnectionDescriptor is NetTcpConnectionDescriptor netTcp)
            {
                // The wrapper discards its second argument and passes the captured queryResult
                // instead; when the query has no decorator, the wrapper does nothing.
                netTcp.WcfChannelDecorator = (channel, _) =>
                    serviceDirectoryQuery.WcfChannelDecorator?.Invoke(channel, queryResult);

                netTcp.WcfChannelFactoryDecorator = (factory, _, serviceEndpoint) =>
                    serviceDirectoryQuery.WcfChannelFactoryDecorator?.Invoke(factory, queryResult, serviceEndpoint);

                netTcp.EngineIdentity = serviceDirectoryQuery.EngineIdentity;

                return netTcp;
            }

            // Any other descriptor type is rejected, and its runtime type is reported as the bad
            // value.
            throw new ArgumentOutOfRangeException(
                nameof(queryResult.ConnectionDescriptor),
                queryResult.ConnectionDescriptor.GetType(),
                "Unexpected connection descriptor type");
        }
    }
}
