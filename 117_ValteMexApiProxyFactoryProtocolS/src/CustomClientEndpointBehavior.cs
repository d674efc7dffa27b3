/*
 * Adds one client message inspector to every client runtime built for an endpoint that carries
 * this behavior. The service-side dispatch, binding parameter and validation hooks do nothing, so
 * only outgoing client calls are affected.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
    public class CustomClientEndpointBehavior : IEndpointBehavior
    {
        private readonly IClientMessageInspector _messageInspector;

        public CustomClientEndpointBehavior(IClientMessageInspector messageInspector)
        {
            _messageInspector = messageInspector;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
            // NOOP
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Runs as the factory's client runtime is built, so a single behavior instance shared
            // by several factories adds the same inspector instance to each.
            clientRuntime.MessageInspectors.Add(_messageInspector);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // NOOP
        }

        public void Validate(ServiceEndpoint endpoint)
        {
            // NOOP
        }
    }
}
