/*
 * Net.tcp channel pool that plugs the shared engine-identity endpoint behavior and a net.tcp
 * endpoint mapper into the generic WCF pool base.
 */
namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf.Internal
{
    internal class NetTcpChannelPool<TApi> : WcfChannelPoolBase<TApi, NetTcpEndpointDescriptor> where TApi : class
    {
        public NetTcpChannelPool(IProtocolSupport protocolSupport, IEndpointDescriptor endpointDescriptor) :
            base(protocolSupport, endpointDescriptor, EngineEndpointBehavior, new NetTcpServiceEndpointMapper(new EngineIdentityChannelExtensionFactory()))
        {
        }
    }
}
