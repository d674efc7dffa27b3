/*
 * Translates between WCF service endpoints and endpoint descriptors in both directions. Only
 * net.tcp is supported, and both directions go through one net.tcp mapper. The machine name,
 * either given or resolved from DNS at construction, is passed along when a descriptor is read
 * from a service description.
 */
using System;
using System.ServiceModel.Description;
using ValteMex.ApiProxyFactory.ProtocolSupport.Wcf.Internal;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
    public class WcfConnectionDescriptorToServiceEndpointMapper : IWcfConnectionDescriptorToServiceEndpointMapper
    {
        private readonly string _fqdnComputerName;
        private readonly NetTcpServiceEndpointMapper _netTcpMapper = new NetTcpServiceEndpointMapper(new EngineIdentityChannelExtensionFactory());

        public WcfConnectionDescriptorToServiceEndpointMapper(string fqdnComputerName)
        {
            _fqdnComputerName = fqdnComputerName ?? throw new ArgumentNullException(nameof(fqdnComputerName));
        }

        /// <summary>
        /// The parameterless constructor performs a DNS lookup each time an instance is created.
        /// </summary>
        public WcfConnectionDescriptorToServiceEndpointMapper() : this(LocalMachineHostnameProvider.GetFqdnComputerName())
        {
        }

        public IWcfEndpointDescriptor Map(ServiceEndpoint serviceEndpoint, ServiceDescription serviceDescription)
        {
            if (serviceEndpoint == null)
            {
                throw new ArgumentNullException(nameof(serviceEndpoint));
            }

            // Dispatches on the binding's scheme, compared case-insensitively with "net.tcp". Any
            // other scheme throws InvalidOperationException naming the endpoint and the service.
            if (Uri.UriSchemeNetTcp.Equals(serviceEndpoint.Binding.Scheme, StringComparison.OrdinalIgnoreCase))
            {
                return _netTcpMapper.GetEndpointDescriptor(serviceEndpoint, serviceDescription, _fqdnComputerName);
            }
            
            throw new InvalidOperationException($"Unsupported binding type '{serviceEndpoint.Binding.Scheme}' of an endpoint '{serviceEndpoint.Name}' of a service '{serviceDescription.ConfigurationName}'.");
        }

        /// <summary>
        /// Only a NetTcpEndpointDescriptor is accepted. Null or any other descriptor type throws
        /// InvalidOperationException; for null, the type name in the message is empty.
        /// </summary>
        public ServiceEndpoint Map<TContract>(IWcfEndpointDescriptor endpointDescriptor)
        {
            if (endpointDescriptor is NetTcpEndpointDescriptor tcpEndpointDescriptor)
            {
                return _netTcpMapper.GetServiceEndpoint<TContract>(tcpEndpointDescriptor);
            }
            
            throw new InvalidOperationException("Unsupported connection descriptor. " + endpointDescriptor?.GetType().FullName);
        }
    }
}
