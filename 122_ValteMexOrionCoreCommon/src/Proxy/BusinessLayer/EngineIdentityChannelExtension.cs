/*
 * Per-channel extension holding a fixed engine identifier. It implements IEngineIdentity so the
 * message inspector can copy it straight into a header contract, and attach and detach do nothing.
 */
using ValteMex.Orion.Core.Common.BusinessLayer;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
    public class EngineIdentityChannelExtension : IExtension<IContextChannel>, IEngineIdentity
    {
        public EngineIdentityChannelExtension(int engineId)
        {
            EngineId = engineId;
        }

        public int EngineId { get; }

        public void Attach(IContextChannel owner) { }

        public void Detach(IContextChannel owner) { }
    }
}
