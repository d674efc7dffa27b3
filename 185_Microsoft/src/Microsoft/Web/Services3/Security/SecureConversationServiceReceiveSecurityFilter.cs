using Microsoft.Web.Services3.Security.Tokens;
using Microsoft.Web.Services3.Design;
using System;
using System.Web.Services.Protocols;

namespace Microsoft.Web.Services3.Security
{
	/// <summary>
	/// Base class for SecureConversation BCL security filter for incoming messages.
	/// </summary>
	public abstract class SecureConversationServiceReceiveSecurityFilter : ReceiveSecurityFilter
	{
		/// <summary>
		/// Creates a new SecureConversationServiceReceiveSecurityFilter instance.
		/// </summary>
		/// <param name="assertion"> The policy assertion used to process the message.</param>
		protected SecureConversationServiceReceiveSecurityFilter( SecurityPolicyAssertion assertion )
			:base(GetServiceActor(assertion), false, GetClientActor(assertion))
		{
			// The base constructor has already run by now, and its GetServiceActor and
			// GetClientActor calls throw ArgumentNullException for a null assertion first, so this
			// check is a second line of defence.
			if (assertion == null)
			{
				throw new ArgumentNullException("assertion");
			}
			// A security context can only be established when the service actor is empty, so a
			// policy that names a service actor and also asks for a context is rejected at
			// construction.
			if ((GetServiceActor(assertion).Length > 0) && assertion.EstablishSecurityContext)
			{
				throw new InvalidOperationException(SR.GetString("WSE481"));
			}
			// The policy values are copied into fields here, so later changes to the assertion do
			// not affect a filter that already exists.
			requireDerivedKeys = assertion.RequireDerivedKeys;
			messageProtectionOrder = assertion.MessageProtectionOrder;
			establishSecurityContext = assertion.EstablishSecurityContext;
			protection = new EndpointProtectionRequirements(assertion.Protection);
		}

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

		#region Security Filter Overiddes

		/// <summary>
		/// Routes requests to establish or cancel a security context to the security context token service
		/// when the filter is configured to establish a security context.
		/// </summary>
		/// <param name="envelope">Server side envelope.</param>
		/// <returns>The security context token service method that handles the request, or null.</returns>
		public override SoapServerMethod RouteRequest(SoapEnvelope envelope)
		{
			if (envelope == null)
			{
				throw new ArgumentNullException("envelope");
			}

			// This stays null unless a context is being established and the action is an SCT issue
			// or cancel. A null result leaves routing to the normal service method.
			SoapServerMethod seenValidRequestToEstablishSecurityContext = null;

			if (establishSecurityContext)
			{
				// Only the SCT-specific issue and cancel actions are routed here. The plain
				// RST/Issue and RST/Cancel actions still reach the service method, although
				// ValidateMessageSecurity accepts them.
				switch (envelope.Context.Addressing.Action.Value)
				{
					case "http://schemas.xmlsoap.org/ws/2005/02/trust/RST/SCT":
						seenValidRequestToEstablishSecurityContext = SecurityContextTokenServiceAsmxShim.IssueMethod;
						break;
					case "http://schemas.xmlsoap.org/ws/2005/02/trust/RST/SCT/Cancel":
						seenValidRequestToEstablishSecurityContext = SecurityContextTokenServiceAsmxShim.CancelMethod;
						break;
				}
			}
			return seenValidRequestToEstablishSecurityContext;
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
		/// Validates the security section in the SOAP envelope.
		/// </summary>
		/// <param name="envelope">SOAP envelope.</param>
		/// <param name="security">Security item.</param>
		public sealed override void ValidateMessageSecurity(SoapEnvelope envelope, Security security)
		{
			if (envelope == null)
			{
				throw new ArgumentNullException("envelope");
			}
			if (security == null)
			{
				throw new SecurityFault ("Security requirements are not satisfied because the security header is not present in the incoming message.");
			}

			// A null result from an override falls back to the endpoint default operation, so the
			// code that follows always has requirements to use.
			OperationProtectionRequirements opRequirements = GetOperationProtectionRequirements(envelope);
			if (opRequirements == null)
			{
				opRequirements = this.protection.DefaultOperation;
			}
			// The requirements are stored under the service actor so that the service send filter
			// can read them back for the response. That filter throws if they are missing.
			envelope.Context.OperationState.Set(opRequirements, this.GetServiceActor(envelope.CurrentSoap));
			if (establishSecurityContext)
			{
				switch (envelope.Context.Addressing.Action.Value)
				{
					case "http://schemas.xmlsoap.org/ws/2005/02/trust/RST/SCT":
					// Token issue requests are checked against the shared WS-Trust requirements,
					// not the operation's own requirements, because no session token exists yet.
					case "http://schemas.xmlsoap.org/ws/2005/02/trust/RST/Issue":
						{
							ValidateMessageSecurity(envelope, security, WsTrustRequest);
							break;
						}
					case "http://schemas.xmlsoap.org/ws/2005/02/trust/RST/Cancel":
					case "http://schemas.xmlsoap.org/ws/2005/02/trust/RST/SCT/Cancel":
						{
							ValidateCloseSecureConversationSecurity(envelope, security);
							break;
						}
					default:
						{
							// Every other action in an established context has to carry exactly
							// one SecurityContextToken and meet the operation's request
							// requirements.
							ValidateSecureConversationMessageSecurity(envelope, security, opRequirements.Request);
							break;
						}
				}
			}
			else
			{
				ValidateMessageSecurity(envelope, security, opRequirements.Request);
			}
		}

		/// <summary>
		/// This is created lazily without locking. Two threads racing here may each build an
		/// instance, but both are new default instances, so the values match.
		/// </summary>
		internal static MessageProtectionRequirements WsTrustRequest
		{
			get
			{
				if (wsTrustRequest == null)
				{
					wsTrustRequest = new MessageProtectionRequirements();
				}
				return wsTrustRequest;
			}
		}

		/// <summary>
		/// Contains WS-Trust request requirements.
		/// </summary>
		static MessageProtectionRequirements wsTrustRequest;

		#endregion

		#region Overridable methods

		/// <summary>
		/// Validates the security section in the SOAP envelope against the message protection requirements.
		/// </summary>
		/// <param name="envelope">SOAP envelope.</param>
		/// <param name="security">Security item.</param>
		/// <param name="request">Message protection requirements.</param>
		public abstract void ValidateMessageSecurity(SoapEnvelope envelope, Security security, MessageProtectionRequirements request);

		/// <summary>
		/// Validates the security aspects of the secure conversation close operation.
		/// </summary>
		/// <param name="envelope">SOAP envelope.</param>
		/// <param name="security">Security item.</param>
		protected virtual void ValidateCloseSecureConversationSecurity(SoapEnvelope envelope, Security security)
		{
			// The loop ends at the first signature that covers the important parts. Its signing
			// token becomes the identity that cancels the session.
			SecurityToken clientToken = null;

			// there must be at least one MessageSignature specified
			foreach (ISecurityElement element in security.Elements)
			{
				MessageSignature ms = element as MessageSignature;
				// if more than one signatures, there must be an error
				if (clientToken != null)
				{
					throw new SecurityFault("The cancel operation needs to be signed by one security token.");
				}

				if (ms != null && STSUtility.CoverImportantParts(envelope, security, ms))
				{
					clientToken = ms.SigningToken;
					break;
				}
			}

			if (clientToken == null)
			{
				throw new SecurityFault(SR.GetString("WSE2257"));
			}
			// Credentials hold the root token of the signer, for example the token the derived key
			// came from, so the cancel can be matched to the session owner.
			envelope.Context.Credentials.SetCredentials(new CredentialSet(Utility.GetRootToken(clientToken)), this.GetServiceActor(envelope.CurrentSoap));
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Validates the security section in the SOAP envelope for secure conversation messages.
		/// </summary>
		/// <param name="envelope">SOAP envelope.</param>
		/// <param name="security">Security item.</param>
		/// <param name="request">Message protection requirements.</param>
		private void ValidateSecureConversationMessageSecurity(SoapEnvelope envelope, Security security, MessageProtectionRequirements request)
		{
			// get security context token from the incoming message
			SecurityContextToken sct;
			// TryGetUniqueToken fails both when no token is present and when there are several. A
			// null out value tells the two cases apart.
			if (!security.Tokens.TryGetUniqueToken<SecurityContextToken>(out sct))
			{
				if (sct == null)
					throw new SecurityFault("SecurityContextToken is expected but not present in the security header of the incoming message.");
				else
					throw new SecurityFault("More than one SecurityContextToken is present in the security header of the incoming message, but only one was expected.");
			}

			// Both the signing and the encrypting token types must be SecurityContextToken. The
			// flag after the protection order is passed as false.
			if (!request.AreRequirementsSatisfied(this, envelope, security,
				requireDerivedKeys, messageProtectionOrder, false,
				typeof(SecurityContextToken), typeof(SecurityContextToken),
                null, null))
			{
				throw new SecurityFault("Protection requirements not satisfied");
			}

			// The token is saved in session state so that
			// SecureConversationServiceSendSecurityFilter can protect the response with the same
			// token.
			envelope.Context.SessionState.Set(new SecureConversationCorrelationState(sct));

			// set identity context
			string serviceActor = this.GetServiceActor(envelope.CurrentSoap);
			envelope.Context.Credentials.SetCredentials(new CredentialSet(sct), serviceActor);

			// The identity token is set only for the default actor, an empty string. Filters for a
			// named actor set credentials only.
			if (string.Empty == serviceActor)
			{
				envelope.Context.IdentityToken = sct;
			}
		}

		#endregion

		#region Private Fields

		private bool establishSecurityContext;

		private EndpointProtectionRequirements protection;

		private bool requireDerivedKeys;

		private MessageProtectionOrder messageProtectionOrder;

		#endregion

		#region Public Properties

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

		#endregion Public Properties
	}
}
