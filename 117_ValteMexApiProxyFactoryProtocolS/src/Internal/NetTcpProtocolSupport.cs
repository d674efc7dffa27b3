/*
 * Registers the "net.tcp" connection type and creates one net.tcp channel pool per endpoint
 * descriptor. The pool rejects descriptors whose connection type differs.
 */
namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf.Internal
{
    internal class NetTcpProtocolSupport : IProtocolSupport
    {
        internal const string ConnectionTypeConst = "net.tcp";

        public string ConnectionType => ConnectionTypeConst;

        public IServiceEndpointApiChannelPool<TApi> CreateServiceChannelPool<TApi>(IEndpointDescriptor endpointDescriptor) where TApi : class
        {
            return new NetTcpChannelPool<TApi>(this, endpointDescriptor);
        }
    }
}
