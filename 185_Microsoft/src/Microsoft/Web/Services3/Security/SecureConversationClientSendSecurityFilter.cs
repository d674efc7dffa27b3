using System;
using Microsoft.Web.Services3.Addressing;
using Microsoft.Web.Services3.Security.Tokens;
using Microsoft.Web.Services3.Design;
using System.Web.Services.Protocols;

namespace Microsoft.Web.Services3.Security
{
	/// <summary>
	/// Provides a base class for processing of WS-Security-secured outgoing SOAP messages with secure conversation
	/// in the context of a SOAP client.
	/// </summary>
	public abstract class SecureConversationClientSendSecurityFilter : SendSecurityFilter, ISecureConversationEvents
	{
		#region Constructor

		/// <summary>
		/// Creates a new SecureConversationClientSendSecurityFilter instance.
		/// </summary>
		/// <param name="assertion"> The policy assertion used to process the message.</param>
		protected SecureConversationClientSendSecurityFilter( SecurityPolicyAssertion assertion )
			: base(assertion.ServiceActor, true, assertion.ClientActor)
		{
			if (assertion == null)
			{
				throw new ArgumentNullException("assertion");
			}
			if (assertion.EstablishSecurityContext && (assertion.ServiceActor.Length > 0))
			{
				throw new InvalidOperationException(SR.GetString("WSE481"));
			}
			requireDerivedKeys = assertion.RequireDerivedKeys;
			messageProtectionOrder = assertion.MessageProtectionOrder;
			establishSecurityContext = assertion.EstablishSecurityContext;
			renewExpiredSecurityContext = assertion.RenewExpiredSecurityContext;
			protection = new EndpointProtectionRequirements(assertion.Protection);
			ttlInSeconds = assertion.TtlInSeconds;

			if (establishSecurityContext)
			{
				// The token request runs under a copy of the policy with context establishment
				// turned off. Otherwise asking for the token would itself try to establish a
				// context.
				wsTrustAssertion = (SecurityPolicyAssertion) assertion.DeepClone();
				wsTrustAssertion.EstablishSecurityContext = false;

				// The request and response protection are changed to the shared WS-Trust defaults
				// so that they match what the service receive and send filters expect for token
				// messages.
				wsTrustAssertion.Protection.Request.SignatureOptions = SecureConversationServiceReceiveSecurityFilter.WsTrustRequest.SignatureOptions;
				wsTrustAssertion.Protection.Request.EncryptBody = SecureConversationServiceReceiveSecurityFilter.WsTrustRequest.EncryptBody;
				wsTrustAssertion.Protection.Request.CustomSignedHeaders.Clear();

				wsTrustAssertion.Protection.Response.SignatureOptions = SecureConversationServiceSendSecurityFilter.WsTrustResponse.SignatureOptions;
				wsTrustAssertion.Protection.Response.EncryptBody = SecureConversationServiceSendSecurityFilter.WsTrustResponse.EncryptBody;
				wsTrustAssertion.Protection.Response.CustomSignedHeaders.Clear();

				// Faults from the token service are neither signed nor encrypted under this copied
				// policy.
				wsTrustAssertion.Protection.Fault.SignatureOptions = SignatureOptions.IncludeNone;
				wsTrustAssertion.Protection.Fault.EncryptBody = false;
				wsTrustAssertion.Protection.Fault.CustomSignedHeaders.Clear();
			}
		}

		#endregion

		#region ISecureConversationEvents

		/// <summary>
		/// Raised when a new SecureConversation context token is acquired by the client.
		/// </summary>
		public event EventHandler<SecureConversationEventArgs> SecureConversationCreated;

		#endregion

		#region Public properties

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

		#region Internal methods

		/// <summary>
		/// Overrides SoapFilter.GetBehavior.
		/// </summary>
		/// <typeparam name="T">An interface implemented by this or other SoapFilter.</typeparam>
		public override T GetBehavior<T>()
		{
			// This filter reports itself for ISecureConversationEvents only when it establishes
			// contexts. Otherwise the lookup passes on down the pipeline.
			if (typeof(ISecureConversationEvents).IsAssignableFrom(typeof(T)) && establishSecurityContext)
			{
				return (T) (object) this;
			}
			return base.GetBehavior<T>();
		}

		/// <summary>
		/// Determines the requirements for an operation.
		/// </summary>
		/// <param name="request">Request envelope.</param>
		/// <returns>Requirements for the operation.</returns>
		public virtual OperationProtectionRequirements GetOperationProtectionRequirements(SoapEnvelope request)
		{
			if (request == null)
			{
				throw new ArgumentNullException("request");
			}
			return protection.GetRequirementsForRequest(request);
		}

		/// <summary>
		/// Secures a message according to the given message protection requirements.
		/// </summary>
		/// <param name="envelope">The SOAP envelope to secure.</param>
		/// <param name="security">Security section of outgoing envelope.</param>
		/// <param name="request">Message protection requirements.</param>
		public abstract void SecureMessage(SoapEnvelope envelope, Security security, MessageProtectionRequirements request);

		/// <summary>
		/// Secures outbound messages based on the policy assertions.
		/// </summary>
		/// <param name="envelope">Outgoing envelope that needs to be secured.</param>
		/// <param name="security">Security section of outgoing envelope.</param>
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

			OperationProtectionRequirements opRequirements = GetOperationProtectionRequirements(envelope);
			if (opRequirements == null)
			{
				opRequirements = this.protection.DefaultOperation;
			}
			envelope.Context.OperationState.Set(opRequirements, GetServiceActor(envelope.CurrentSoap));
			// The timestamp TTL is set on every outgoing message, whichever branch follows.
			security.Timestamp.TtlInSeconds = ttlInSeconds;

			if (establishSecurityContext)
			{
				// The session token is looked up per service actor, which matches the key used
				// when EstablishSecureConversation stores it.
				SecureConversationCorrelationState scs = envelope.Context.SessionState.Get<SecureConversationCorrelationState>(GetServiceActor(envelope.CurrentSoap));
				SecurityContextToken sct;

				if (scs == null || scs.Token == null)
				{
					sct = EstablishSecureConversation(envelope);
				}
				else if (scs.Token.RequiresRenewal)
				{
					// An expired token is replaced only when renewal is enabled. Otherwise sending
					// fails and the caller has to create a new proxy.
					if (renewExpiredSecurityContext)
					{
						sct = EstablishSecureConversation(envelope);
					}
					else
					{
						throw new InvalidOperationException("Security context established between the client and the service has expired and its automatic renewal is disabled. You need to enable automatic renewal or create a new proxy to the service.");
					}
				}
				else
				{
					sct = scs.Token;
				}
				if (sct != null)
				{
					SecureSecurityConversationMessage(envelope, security, sct, opRequirements.Request);
				}
			}
			else
			{
				// A message without an Addressing action can never be a cancel, so it gets
				// ordinary protection.
				if (envelope.Context.Addressing.Action != null)
				{
					if (envelope.Context.Addressing.Action.Value == "http://schemas.xmlsoap.org/ws/2005/02/trust/RST/SCT/Cancel"
                        || envelope.Context.Addressing.Action.Value == "http://schemas.xmlsoap.org/ws/2005/02/trust/RST/Cancel")
					{
						SecureCloseSecureConversationMessage(envelope, security);
					}
					else
					{
						SecureMessage(envelope, security, opRequirements.Request);
					}
				}
				else
				{
					// secure the message without any special attention.
					SecureMessage(envelope, security, opRequirements.Request);
				}
			}
		}

		/// <summary>
		/// Secure a regular message in the context of a message exchange pattern.
		/// </summary>
		/// <param name="envelope">The envelope to secure.</param>
		/// <param name="security">The <see cref="Security"/> element to put tokens and signatures in.</param>
		/// <param name="token">The <see cref="SecurityContextToken"/> to associate with signatures in the message.</param>
		/// <param name="request">The message protection requirements expected by the service for this message.</param>
		private void SecureSecurityConversationMessage(SoapEnvelope envelope, Security security, SecurityContextToken token,
			MessageProtectionRequirements request)
		{
			// The token is added to the header before Protect so that signatures and encryption
			// can refer to it. The same context token is used both to sign and to encrypt.
			security.Tokens.Add(token);
			// sign the message with the token
			request.Protect(envelope, security, token, token, requireDerivedKeys, messageProtectionOrder,
				false, null, null, null);
		}

		/// <summary>
		/// Secure a close secure conversation message.
		/// </summary>
		/// <param name="envelope">The envelope to secure.</param>
		/// <param name="security">The <see cref="Security"/> element to put tokens and signatures in.</param>
		private void SecureCloseSecureConversationMessage(
			SoapEnvelope envelope, Security security)
		{
			// The token to cancel is taken from the client credentials for this actor. The cancel
			// message is only signed, with no policy requirements applied.
			SecurityContextToken sct = envelope.Context.Credentials[GetServiceActor(envelope.CurrentSoap)].GetClientToken<SecurityContextToken>();

			// attach the SecurityContextToken to the message
			security.Tokens.Add(sct);

			// sign the message with the token
			MessageSignature ms = new MessageSignature(sct);
			security.Elements.Add(ms);
		}

		/// <summary>
		/// Issue a new session token.
		/// </summary>
		private SecurityContextToken EstablishSecureConversation(SoapEnvelope envelope)
		{
			// A context token the caller has supplied in the credentials is reused without a
			// request to the issuer, and no SecureConversationCreated event is raised for it.
			SecurityContextToken sct = envelope.Context.Credentials[GetServiceActor(envelope.CurrentSoap)].GetClientToken<SecurityContextToken>();

			if (sct == null)
			{
				Policy policy = new Policy(new PolicyAssertion[] { wsTrustAssertion });
				// The manager is found by the SCT token type URI. The cast gives null if a
				// different manager is registered for that type.
				SecurityContextTokenManager manager = SecurityTokenManager.GetSecurityTokenManagerByTokenType("http://schemas.xmlsoap.org/ws/2005/02/sc/sct") as SecurityContextTokenManager;

				sct = manager.RequestTokenFromIssuer(envelope.Context.Addressing.Destination, 
										"http://schemas.xmlsoap.org/ws/2005/02/sc/sct",
										null,
										policy,
										envelope.SoapVersion,
										envelope.Context.MessageState,
										envelope.Context.OperationState,
										envelope.Context.SessionState) as SecurityContextToken;
										
				if (sct == null)
				{
					throw new InvalidOperationException(SR.GetString("WSE597", envelope.Context.Addressing.Destination.Address.Value));
				}
				// The event is raised only for tokens newly issued by the service, not for tokens
				// reused from the credentials.
				if (this.SecureConversationCreated != null)
				{
					this.SecureConversationCreated.Invoke(this, new SecureConversationEventArgs(sct));
				}
			}
			// The token is stored even when it came from the credentials, so later sends on this
			// actor reuse it until it needs renewal.
			envelope.Context.SessionState.Set(new SecureConversationCorrelationState(sct), 
												GetServiceActor(envelope.CurrentSoap));

			return sct;
		}
		#endregion

		#region Private Fields

		private bool establishSecurityContext;

		private bool renewExpiredSecurityContext;

		private EndpointProtectionRequirements protection;

		private SecurityPolicyAssertion wsTrustAssertion;

		private bool requireDerivedKeys;

		private MessageProtectionOrder messageProtectionOrder;

		private int ttlInSeconds;

		#endregion
	}
}
