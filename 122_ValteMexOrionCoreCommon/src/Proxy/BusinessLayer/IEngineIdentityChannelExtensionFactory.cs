/*
 * Creates a channel extension carrying a given engine identifier.
 */
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
    public interface IEngineIdentityChannelExtensionFactory
    {
        IExtension<IContextChannel> Create(int engineId);
    }
}
