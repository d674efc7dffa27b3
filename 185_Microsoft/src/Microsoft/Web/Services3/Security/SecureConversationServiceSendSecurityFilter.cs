using Microsoft.Web.Services3.Security.Tokens;
using Microsoft.Web.Services3.Design;
using System;

namespace Microsoft.Web.Services3.Security
{
	/// <summary>
	/// Provides a base class for processing of WS-Security-secured outgoing SOAP messages with secure conversation
	/// in the context of a SOAP service.
	/// </summary>
	public abstract class SecureConversationServiceSendSecurityFilter : SendSecurityFilter
	{
		#region Constructor

		/// <summary>
		/// Creates a new SecureConversationServiceSendSecurityFilter instance.
		/// </summary>
		/// <param name="assertion"> The policy assertion used to process the message.</param>
		protected SecureConversationServiceSendSecurityFilter( SecurityPolicyAssertion assertion )
			: base(GetServiceActor(assertion), false, GetClientActor(assertion))
		{
			if (assertion == null)
			{
				throw new ArgumentNullException("assertion");
			}
			requireSignatureConfirmation = assertion.RequireSignatureConfirmation;
			requireDerivedKeys = assertion.RequireDerivedKeys;
			messageProtectionOrder = assertion.MessageProtectionOrder;
			establishSecurityContext = assertion.EstablishSecurityContext;
			ttlInSeconds = assertion.TtlInSeconds;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating whether the client expects confirmation for its signatures.
		/// </summary>
		public bool RequireSignatureConfirmation
		{
			get
			{
				return requireSignatureConfirmation;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the derived keys are expected for messages subject to the endpoint protection requirements.
		/// </summary>
		public bool RequireDerivedKeys
		{
			get
			{
				return requireDerivedKeys;
			}
		}

		/// <summary>
		/// Gets a value describing the protection order for messages subject to the endpoint protection requirements.
		/// </summary>
		public MessageProtectionOrder MessageProtectionOrder
		{
			get
			{
				return messageProtectionOrder;
			}
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets a desired time to live for the message.
		/// </summary>
		public int TtlInSeconds
		{
			get
			{
				return ttlInSeconds;
			}
		}

		#endregion Public properties

		/// <summary>
		/// Gets the value of ServiceActor property from the security policy assertion.
		/// </summary>
		/// <param name="assertion">Security policy assertion.</param>
		/// <returns>A URI that identifies a role that the security filter applies to.</returns>
		private static string GetServiceActor(SecurityPolicyAssertion assertion)
		{
			if (assertion == null)
			{
				throw new ArgumentNullException("assertion");
			}
			return assertion.ServiceActor;
		}

		/// <summary>
		/// Gets the value of ClientActor property from the security policy assertion.
		/// </summary>
		/// <param name="assertion">Security policy assertion.</param>
		/// <returns>A URI that identifies a role that the security filter applies to.</returns>
		private static string GetClientActor(SecurityPolicyAssertion assertion)
		{
			if (assertion == null)
			{
				throw new ArgumentNullException("assertion");
			}
			return assertion.ClientActor;
		}

		#region Methods
		/// <summary>
		/// Secures the security section in the SOAP envelope.
		/// </summary>
		/// <param name="envelope"> SOAP envelope.</param>
		/// <param name="security"> Security section.</param>
		public sealed override void SecureMessage(SoapEnvelope envelope, Security security)
		{
			if (envelope == null)
			{
				throw new ArgumentNullException("envelope");
			}

			if (security == null)
			{
				throw new ArgumentNullException("security");
			}

			// Get the operation protection requirements from the operation state to see
			// what right requirements to apply in outgoing messages
			OperationProtectionRequirements opRequirements = envelope.Context.OperationState.Get<OperationProtectionRequirements>(this.GetServiceActor(envelope.CurrentSoap));
			if (opRequirements == null)
			{
				throw new InvalidOperationException("Send security filter on the server could not retrieve the operation protection requirements from the operation state.");
			}

			security.Timestamp.TtlInSeconds = ttlInSeconds;

			// Faults use the Fault requirements. Every other reply uses Response.
			MessageProtectionRequirements mpRequirements = (envelope.Fault == null) ? opRequirements.Response : opRequirements.Fault;

			if (establishSecurityContext)
			{
				switch (envelope.Context.Addressing.Action.Value)
				{
					case "http://schemas.xmlsoap.org/ws/2005/02/trust/RSTR/SCT":
					case "http://schemas.xmlsoap.org/ws/2005/02/trust/RSTR/Issue":
					{
						// Token issue responses use the shared WS-Trust response requirements,
						// which the client copy of the policy also expects.
						SecureMessage(envelope, security, WsTrustResponse);
						break;
					}
					case "http://schemas.xmlsoap.org/ws/2005/02/trust/RSTR/SCT/Cancel":
					case "http://schemas.xmlsoap.org/ws/2005/02/trust/RSTR/Cancel":
					{
						SecureCloseSecureConversationMessage(envelope, security);
						break;
					}
					default:
					{
						SecureSecurityConversationMessage(envelope, security, mpRequirements);
						break;
					}
				}
			}
			else
			{
				SecureMessage(envelope, security, mpRequirements);
			}
		}

		/// <summary>
		/// Secures a message indicating how SOAP message should be protected when it goes through the pipeline.
		/// </summary>
		/// <param name="envelope">The SOAP envelope to secure.</param>
		/// <param name="security">An object in which the credentials and other security information will be stored.</param>
		/// <param name="response">Message protection requirements.</param>
		/// <remarks>
		/// This method serves as a helper method for the ProcessMessage method, which will secure the message, but will also execute the security element managed by the
		/// Security object specified by the security parameter. If the filter must delete or modify elements, the SecureMessage method can make any changes required before calling the
		/// Execute method.
		/// </remarks>
		public abstract void SecureMessage(SoapEnvelope envelope, Security security, MessageProtectionRequirements response);

		/// <summary>
		/// Secures a security context cancellation security response message.
		/// </summary>
		/// <param name="envelope">SOAP envelope.</param>
		/// <param name="security">Output security results.</param>
		private void SecureCloseSecureConversationMessage(SoapEnvelope envelope, Security security)
		{
			// The cancel response is signed with the client token that the receive filter placed
			// in the credentials for this actor.
			SecurityContextToken sct = envelope.Context.Credentials[GetServiceActor(envelope.CurrentSoap)].GetClientToken<SecurityContextToken>();
			security.Elements.Add(new MessageSignature(sct));
		}

		/// <summary>
		/// Secures a security conversation message.
		/// </summary>
		/// <param name="envelope">SOAP envelope.</param>
		/// <param name="security">Output security results.</param>
		/// <param name="response">Message protection requirements.</param>
		private void SecureSecurityConversationMessage(SoapEnvelope envelope, Security security, MessageProtectionRequirements response)
		{
			// This reads session state without an actor key, while the receive filter also stores
			// the token there without a key.
			SecureConversationCorrelationState cs = envelope.Context.SessionState.Get<SecureConversationCorrelationState>();

			if (cs == null || cs.Token == null)
			{
				throw new InvalidOperationException("Cannot secure outgoing message from the service. The security context token cannot be retrieved from the session state.");
			}
			response.Protect(envelope, security, cs.Token, cs.Token, requireDerivedKeys, messageProtectionOrder,
				false, null, null, null);
		}

		#endregion

		#region Fields

		/// <summary>
		/// True if the message requires signature confirmation.
		/// </summary>
		private bool requireSignatureConfirmation;

		/// <summary>
		/// True if the message requires derived keys.
		/// </summary>
		private bool requireDerivedKeys;

		/// <summary>
		/// The order of message protection concerning timestamp, security tokens, and body protection.
		/// </summary>
		private MessageProtectionOrder messageProtectionOrder;

		/// <summary>
		/// True if the message establishes a new security context.
		/// </summary>
		private bool establishSecurityContext;

		private int ttlInSeconds;

		#endregion Fields

		#region Internal Properties

		/// <summary>
		/// This is created lazily without locking. A race only builds duplicate default instances
		/// with equal values.
		/// </summary>
		internal static MessageProtectionRequirements WsTrustResponse
		{
			get
			{
				if (wsTrustResponse == null)
				{
					wsTrustResponse = new MessageProtectionRequirements();
				}
				return wsTrustResponse;
			}
		}

		/// <summary>
		/// Contains WS-Trust response requirements.
		/// </summary>
		static MessageProtectionRequirements wsTrustResponse;


		#endregion Internal Properties
	}
}
