/*
 * On the service side, reads the engine identity header from the message being processed in the
 * current operation context. Returns false when called outside a WCF operation or when the request
 * carried no such header.
 */
using System.ServiceModel;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
    public class EngineIdentityProvider : IEngineIdentityProvider
    {
        public bool TryGetCurrent(out IEngineIdentity engineIdentity)
        {
            if (OperationContext.Current == null)
            {
                engineIdentity = null;
                return false;
            }

            var headerIndex = OperationContext.Current.IncomingMessageHeaders.FindHeader(EngineIdentityHeader.Name, EngineIdentityHeader.Namespace);
            // FindHeader returns -1 when no header matches both name and namespace.
            if (headerIndex == -1)
            {
                engineIdentity = null;
                return false;
            }

            engineIdentity = OperationContext.Current.IncomingMessageHeaders.GetHeader<EngineIdentity>(headerIndex);
            return true;
        }
    }
}
