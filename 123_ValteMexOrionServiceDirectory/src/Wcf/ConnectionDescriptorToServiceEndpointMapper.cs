/*
 * Converts between WCF service endpoints and directory connection descriptors by delegating to the
 * library's WCF mapper, which is built with a computer name. Mapping an endpoint to a descriptor
 * accepts only net.tcp endpoint descriptor results and copies them into a
 * NetTcpConnectionDescriptor. Mapping the other way accepts any descriptor that implements the WCF
 * endpoint descriptor interface. Every other case throws InvalidOperationException.
 */
using System;
using System.ServiceModel.Description;
using ValteMex.ApiProxyFactory.ProtocolSupport.Wcf;
using ValteMex.ServiceDirectory.Client.Contract;

namespace ValteMex.Orion.ServiceDirectory.Wcf
{
    public class ConnectionDescriptorToServiceEndpointMapper : IConnectionDescriptorToServiceEndpointMapper
    {
        public ConnectionDescriptorToServiceEndpointMapper(string fqdnComputerName)
        {
            apiProxyMapper = new WcfConnectionDescriptorToServiceEndpointMapper(fqdnComputerName);
        }

        /// <summary>
        /// Uses the local fully qualified computer name, which is null when the Win32 lookup fails.
        /// </summary>
        public ConnectionDescriptorToServiceEndpointMapper() : this(UnsafeMethods.GetFqdnComputerName())
        {
        }

        public IConnectionDescriptor Map(ServiceEndpoint serviceEndpoint, ServiceDescription serviceDescription)
        {
            if (serviceEndpoint == null) throw new ArgumentNullException(nameof(serviceEndpoint));

            // The library result is copied rather than returned, because only the copy implements
            // the directory's IConnectionDescriptor.
            if (apiProxyMapper.Map(serviceEndpoint, serviceDescription) is NetTcpEndpointDescriptor netTcp)
                return new NetTcpConnectionDescriptor(netTcp);

            // The message names the binding scheme, the endpoint and the service configuration
            // name, to help locate the unsupported endpoint.
            throw new InvalidOperationException(
                "Unsupported binding type '" + serviceEndpoint.Binding.Scheme +
                "' of an endpoint '" + serviceEndpoint.Name +
                "' of a service '" + serviceDescription.ConfigurationName + "'.");
        }

        public ServiceEndpoint Map<TContract>(IConnectionDescriptor connectionDescriptor)
        {
            if (connectionDescriptor == null) throw new ArgumentNullException(nameof(connectionDescriptor));

            // A NetTcpConnectionDescriptor passes this check, since it derives from the library's
            // net.tcp endpoint descriptor.
            if (connectionDescriptor is IWcfEndpointDescriptor wcf)
                return apiProxyMapper.Map<TContract>(wcf);

            throw new InvalidOperationException(
                "Unsupported connection descriptor type " + connectionDescriptor.GetType().FullName);
        }

        private readonly WcfConnectionDescriptorToServiceEndpointMapper apiProxyMapper;
    }
}
