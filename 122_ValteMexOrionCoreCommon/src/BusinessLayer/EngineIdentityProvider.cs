/*
 * Reads the engine identity header from the incoming message of the current service operation and
 * deserializes it into an EngineIdentity when it is present.
 */
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    public class EngineIdentityProvider : IEngineIdentityProvider
    {
        public bool TryGetCurrent(out IEngineIdentity engineIdentity)
        {
            // Outside a service operation there are no incoming headers to read, so the call
            // reports failure instead of throwing.
            if (OperationContext.Current == null)
            {
                engineIdentity = null;
                return false;
            }

            var index = OperationContext.Current.IncomingMessageHeaders.FindHeader(EngineIdentityHeader.Name, EngineIdentityHeader.Namespace);

            // FindHeader returns -1 when no header has this name and namespace.
            if (index == -1)
            {
                engineIdentity = null;
                return false;
            }

            engineIdentity = OperationContext.Current.IncomingMessageHeaders.GetHeader<EngineIdentity>(index);
            return true;
        }
    }
}
