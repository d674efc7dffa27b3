/*
 * Turns a ServiceDirectoryServiceDescriptor into a NetTcp endpoint descriptor for a localhost
 * service secured by SSL stream transport with client certificates. The work is synchronous, and
 * the result or any failure is wrapped in an already completed task.
 */
using System;
using System.ServiceModel.Description;
using System.Threading.Tasks;
using ValteMex.ApiProxyFactory.ProtocolSupport.Wcf;

namespace ValteMex.ApiProxyFactory.ServiceDirectory
{
    internal class ServiceDirectoryServiceDescriptorProvider :
        IEndpointDescriptorProvider<ServiceDirectoryServiceDescriptor>
    {
        public Task<IEndpointDescriptor> GetEndpointDescriptorAsync(ServiceDirectoryServiceDescriptor serviceDescriptor)
        {
            try
            {
                var endpointPath = serviceDescriptor.GetEndpointPath();
                // Port values are read once here, when the descriptor is created.
                var portNumber = serviceDescriptor.GetPortNumber();
                var portSharing = serviceDescriptor.GetPortSharingFlag();
                var dynamicPort = serviceDescriptor.GetDynamicPortFlag();

                var endpointDescriptor = new NetTcpEndpointDescriptor
                {
                    ClientAuthenticationMode = ClientAuthenticationMode.OverTransport,
                    ClientCredentialType = ClientCredentialType.Certificate,
                    TransportSecurity = TransportSecurity.SslStream,
                    Hostname = "localhost",
                    Port = portNumber,
                    DynamicPort = dynamicPort,
                    PortSharing = portSharing,
                    EndpointPath = endpointPath,
                    WcfChannelFactoryDecorator =
                    (channelFactory, _, __) => { serviceDescriptor.ChannelFactoryDecorator(channelFactory); }
                };

                return Task.FromResult((IEndpointDescriptor)endpointDescriptor);
            }
            catch (Exception ex)
            {
                return Task.FromException<IEndpointDescriptor>(
                    new TransientApiProxyException("No valid connection information for " +
                                                   "a service directory service descriptor. Details: " + ex.Message, ex));
            }
        }
    }
}
