/*
 * Endpoint behavior that adds one client message inspector to a client proxy's runtime. The
 * dispatch, binding-parameter and validation hooks are empty, so service-side dispatching is
 * unchanged.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
    public class CustomClientEndpointBehavior : IEndpointBehavior
    {
        private readonly IClientMessageInspector _messageInspector;

        public CustomClientEndpointBehavior(IClientMessageInspector messageInspector)
        {
            _messageInspector = messageInspector;
        }

        public void AddBindingParameters(
             ServiceEndpoint endpoint,
             BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(
            ServiceEndpoint endpoint,
            ClientRuntime clientRuntime)
        {
            // Every client runtime this behavior is applied to receives the same inspector
            // instance held in the field.
            clientRuntime.MessageInspectors.Add(_messageInspector);
        }

        public void ApplyDispatchBehavior(
            ServiceEndpoint endpoint,
            EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
