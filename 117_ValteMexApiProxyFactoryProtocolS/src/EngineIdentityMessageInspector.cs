/*
 * Before each client request is sent, looks up the engine-id extension on the sending channel and,
 * if one is present, serializes its id into a message header. Replies are not inspected.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
    public class EngineIdentityMessageInspector : IClientMessageInspector
    {
        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // A channel without the extension sends the request with no identity header rather
            // than failing.
            var channelEngineIdentity = channel.Extensions.Find<EngineIdentityChannelExtension>();
            if (channelEngineIdentity != null)
            {
                // add identity header to request
                var engineIdentity = new EngineIdentity(channelEngineIdentity);
                var header = MessageHeader.CreateHeader(EngineIdentityHeader.Name, EngineIdentityHeader.Namespace, engineIdentity);
                request.Headers.Add(header);
            }

            // No correlation state is returned, because AfterReceiveReply does nothing.
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            // NOOP
        }
    }
}
