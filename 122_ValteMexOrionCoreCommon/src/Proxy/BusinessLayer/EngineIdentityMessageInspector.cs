/*
 * Client inspector that, before each outgoing request, copies the engine identifier from the
 * channel's identity extension into a message header. Channels without the extension send requests
 * unchanged, and replies are not inspected.
 */
using ValteMex.Orion.Core.Common.BusinessLayer;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
    public class EngineIdentityMessageInspector : IClientMessageInspector
    {
        public object BeforeSendRequest(
             ref Message request,
            IClientChannel channel)
        {
            var channelExtension = channel.Extensions.Find<EngineIdentityChannelExtension>();
            if (channelExtension == null)
            {
                // Don't populate header without engine identifier extension
                return null;
            }
            // Copying into the data contract type gives the header a serializable body under the
            // shared header name and namespace.
            var engineIdentity = new EngineIdentity(channelExtension);

            var header = MessageHeader.CreateHeader(
                EngineIdentityHeader.Name,
                EngineIdentityHeader.Namespace,
                engineIdentity);

            request.Headers.Add(header);

            return null;
        }

        public void AfterReceiveReply(
            ref Message reply,
             object correlationState)
        {
        }
    }
}
