using System;
using System.Web.Services.Protocols;

namespace Microsoft.Web.Services3.Security
{
	/// <summary>
	/// Provides a base class for processing WS-Security-secured outgoing SOAP messages.
	/// </summary>
	public abstract class SendSecurityFilter : SoapFilter
	{
		// Methods
		/// <summary>
		/// Creates a new SendSecurityFilter instance.
		/// </summary>
		/// <param name="serviceActor">A URI that identifies the role to which the filter applies.</param>
		/// <param name="isClient">Indicates whether the filter is intended to run on the client.</param>
		protected SendSecurityFilter(string serviceActor, bool isClient) : this(serviceActor, isClient, string.Empty)
		{
		}

		/// <summary>
		/// Protected constructor to allow instantiation by derived classes.
		/// </summary>
		/// <param name="serviceActor">A URI that identifies the role to which the filter applies.</param>
		/// <param name="isClient">Indicates whether the filter is intended to run on the client.</param>
		/// <param name="clientActor">A URI that identifies the role of the client SendSecurityFilter applies to.</param>
		protected SendSecurityFilter(string serviceActor, bool isClient, string clientActor)
		{
			if (serviceActor == null)
			{
				throw new ArgumentNullException("serviceActor");
			}
			if (clientActor == null)
			{
				throw new ArgumentNullException("clientActor");
			}
			_serviceActor = serviceActor;
			// On a client the remote party is the service, so serviceActor is used. On a service
			// the reply goes to the client role. Example: isClient false and clientActor "" means
			// the outgoing header has no actor.
			_remoteActor = isClient ? serviceActor : clientActor;
		}

		/// <summary>
		/// Gets the ServiceActor URI based on the SOAP environment version.
		/// </summary>
		/// <param name="soapVersion">Describes the target SOAP version: SOAP Version 1.1 or Version 1.2.</param>
		/// <returns>ServiceActor URI.</returns>
		public virtual string GetServiceActor(Soap soapVersion)
		{
			return _serviceActor;
		}

		/// <summary>
		/// Gets the RemoteActor URI based on the SOAP environment version.
		/// </summary>
		/// <param name="soapVersion">Describes the target SOAP version: SOAP Version 1.1 or Version 1.2.</param>
		/// <returns>RemoteActor URI.</returns>
		public virtual string GetRemoteActor(Soap soapVersion)
		{
			return _remoteActor;
		}

		/// <summary>
		/// Secures a request or response by adding security credentials and indicating how the SOAP message body should be protected when it goes through the pipeline.
		/// </summary>
		/// <param name="envelope">The SOAP envelope to secure.</param>
		/// <param name="security">An object in which the credentials and other security information will be stored.</param>
		/// <remarks>
		/// This method serves as a helper method for the ProcessMessage method, which will secure the message, but will also execute the security element managed by the
		/// Security object specified by the security parameter. If the filter must delete or modify elements, the SecureMessage method can make any changes required before calling the
		/// Execute method.
		/// </remarks>
		public abstract void SecureMessage(SoapEnvelope envelope, Security security);

		/// <summary>
		/// Allows you to customize HTTP, TCP, and UDP transport channels for requests. Overrides SoapFilter.ProcessMessage.
		/// </summary>
		/// <param name="envelope">A SoapEnvelope object that specifies the request message.</param>
		/// <returns>A SoapFilterResult object. Continue indicates that the pipeline should continue to run the rest of the filters; Suspend indicates that the request message should merely be forwarded and that no other filters should be run.</returns>
		public override SoapFilterResult ProcessMessage(SoapEnvelope envelope)
		{
			if (envelope == null)
			{
				throw new ArgumentNullException("envelope");
			}
			string serviceActor = this.GetServiceActor(envelope.CurrentSoap);
			string remoteActor = this.GetRemoteActor(envelope.CurrentSoap);
			// An empty or null remote actor gives a Security header with no actor attribute.
			Security outputSecurity = (remoteActor != null) && (remoteActor.Length != 0) ? new Security(remoteActor) : new Security();

			// In some cases there can be an outgoing security element already present in the message.
			// For example, it may have been copied from the incoming message after the SoapFilter's
			// ProcessMessage has been called (which is the case for the Trust security token manager).
			// In this case we must make sure we add the actor to the existing pending outgoing element
			RequestSecurity pendingOutbound = envelope.Context.OperationState.Get<RequestSecurity>(serviceActor);
			// An outgoing element that is already waiting for this actor is merged into the new
			// header instead of being dropped.
			if (pendingOutbound != null)
			{
				outputSecurity.RequestSecurity = pendingOutbound.Security;
			}

			// The header is published on the context before SecureMessage runs, so overrides can
			// reach it through the context.
			envelope.Context.Security = outputSecurity;
			SecureMessage(envelope, outputSecurity);
			// Execute runs after SecureMessage, so every token and element the override added is
			// applied to the envelope.
			outputSecurity.Execute(envelope);
			// The result is recorded under the service actor so that later processing within the
			// same operation can find it.
			envelope.Context.OperationState.Set(new RequestSecurity(outputSecurity), serviceActor);
			return SoapFilterResult.Continue;
		}

		// Fields
		private string _serviceActor;
		private string _remoteActor;
	}
}
