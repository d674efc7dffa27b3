/*
 * Holds a fixed engine id in a client channel's extension collection, so the outgoing message
 * inspector can read it per channel. Attach and detach do nothing.
 */
using System.ServiceModel;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
    public class EngineIdentityChannelExtension : IExtension<IContextChannel>, IEngineIdentity
    {
        public EngineIdentityChannelExtension(int engineId)
        {
            EngineId = engineId;
        }

        public int EngineId { get; }

        public void Attach(IContextChannel owner)
        {
            // NOOP
        }

        public void Detach(IContextChannel owner)
        {
            // NOOP
        }
    }
}
