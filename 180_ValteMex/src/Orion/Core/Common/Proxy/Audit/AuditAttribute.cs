/*
 * Contract behavior, usable as an attribute, that adds one AuditMessageInspector to both the
 * service dispatch runtime and the client runtime, so one object handles both directions; Validate
 * and AddBindingParameters do nothing.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ValteMex.Orion.Core.Common.Proxy.Audit
{
	public class AuditAttribute : Attribute, IContractBehavior
	{
		protected AuditMessageInspector messageInspector;

		/// <summary>
		/// Built once per attribute instance and reused for every runtime this instance is applied
		/// to.
		/// </summary>
		public AuditAttribute()
		{
			messageInspector = new AuditMessageInspector();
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
