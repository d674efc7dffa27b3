/*
 * Returns a new engine-id extension on each call, so each created channel gets its own instance.
 */
using System.ServiceModel;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
    public class EngineIdentityChannelExtensionFactory : IEngineIdentityChannelExtensionFactory
    {
        public IExtension<IContextChannel> Create(int engineId)
        {
            return new EngineIdentityChannelExtension(engineId);
        }
    }
}
