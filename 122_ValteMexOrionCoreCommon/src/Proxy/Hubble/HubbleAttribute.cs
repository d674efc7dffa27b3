using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ValteMex.Orion.Core.Common.Proxy.Hubble
{
	/// <summary>
	/// Puts the HubbleMessageInspector on both ends of a contract, so that Hubble requests are
	/// recorded by the service and their replies reported on the client.
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
	public class HubbleAttribute : Attribute, IContractBehavior
	{
		protected HubbleMessageInspector messageInspector;

		public HubbleAttribute()
		{
			messageInspector = new HubbleMessageInspector();
		}

		#region IContractBehavior Members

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

		public void AddBindingParameters(ContractDescription contractDescription, ServiceEndpoint endpoint,
			BindingParameterCollection bindingParameters)
		{
		}

		#endregion
	}
}
