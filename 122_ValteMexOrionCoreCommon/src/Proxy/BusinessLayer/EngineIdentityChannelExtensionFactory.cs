/*
 * Creates the engine identity channel extension for a given engine identifier, returned as a plain
 * channel extension.
 */
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
    public class EngineIdentityChannelExtensionFactory : IEngineIdentityChannelExtensionFactory
    {
        public IExtension<IContextChannel> Create(int engineId)
        {
            return new EngineIdentityChannelExtension(engineId);
        }
    }
}
