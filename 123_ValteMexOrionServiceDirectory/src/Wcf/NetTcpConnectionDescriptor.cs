/*
 * Net.tcp endpoint descriptor that also implements the directory's connection descriptor
 * interface, so one object can pass between the directory client and the WCF proxy layer. The copy
 * constructor takes nine settings from a library descriptor. ToString prints the connection
 * settings on one bracketed line.
 */
using ValteMex.ApiProxyFactory.ProtocolSupport.Wcf;
using ValteMex.ServiceDirectory.Client.Contract;

namespace ValteMex.Orion.ServiceDirectory.Wcf
{
    public sealed class NetTcpConnectionDescriptor : NetTcpEndpointDescriptor, IConnectionDescriptor
    {
        public NetTcpConnectionDescriptor() : base()
        {
        }

        /// <summary>
        /// Copies properties one by one, so a property added to the base type is not carried over
        /// unless it is added here. A null argument throws NullReferenceException.
        /// </summary>
        public NetTcpConnectionDescriptor(NetTcpEndpointDescriptor endpointDescriptor) : base()
        {
            Hostname = endpointDescriptor.Hostname;
            Port = endpointDescriptor.Port;
            EndpointPath = endpointDescriptor.EndpointPath;
            ClientAuthenticationMode = endpointDescriptor.ClientAuthenticationMode;
            ClientCredentialType = endpointDescriptor.ClientCredentialType;
            TransportSecurity = endpointDescriptor.TransportSecurity;
            WcfChannelFactoryDecorator = endpointDescriptor.WcfChannelFactoryDecorator;
            WcfChannelDecorator = endpointDescriptor.WcfChannelDecorator;
            EngineIdentity = endpointDescriptor.EngineIdentity;
        }

        public override string ToString()
        {
            // ConnectionType is printed but not copied, because its value comes from the base
            // type.
            return $"[{nameof(ConnectionType)}: {ConnectionType}, {nameof(Hostname)}: {Hostname}, {nameof(Port)}: {Port},"
                   + $" {nameof(EngineIdentity)}: {EngineIdentity}, {nameof(EndpointPath)}: {EndpointPath},"
                   + $" {nameof(TransportSecurity)}: {TransportSecurity}, {nameof(ClientAuthenticationMode)}: {ClientAuthenticationMode},"
                   + $" {nameof(ClientCredentialType)}: {ClientCredentialType}]";
        }
    }
}
