/*
 * Contract-behavior attribute that puts one shared I18NMessageInspector into both the client and
 * the service runtime of a contract. Outgoing calls carry the caller's UI culture, and incoming
 * calls switch the handling thread's UI culture. Validation and binding parameters are left alone.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;

namespace ValteMex.Orion.Core.Common.Proxy.I18N
{
    public class I18N : Attribute, IContractBehavior
    {
        protected I18NMessageInspector messageInspector;

        public I18N()
        {
            // Touching I18NConfigMemory forces its static setup, which records a thread's UI
            // culture no later than this point; the returned value itself is not needed.
            I18NConfigMemory.GetMemorizedCultureUIInfo(); 
            this.messageInspector = new I18NMessageInspector();
        }

        public void Validate(ContractDescription contractDescription, ServiceEndpoint endpoint)
        {
        }

        public void ApplyDispatchBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, DispatchRuntime dispatchRuntime)
        {
            dispatchRuntime.MessageInspectors.Add(messageInspector);
        }

        public void ApplyClientBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(messageInspector);
        }

        public void AddBindingParameters(ContractDescription contractDescription, ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }
    }
}
