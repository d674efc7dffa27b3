/*
 * Defines a mutual-certificate security assertion whose four SOAP filters protect a request and
 * its response with one shared encrypted key. The client output filter adds the client certificate
 * token and a new EncryptedKeyToken made for the service certificate. It protects the message with
 * that key and stores the key as CorrelationState in the operation state, under the service actor.
 * On the service side, the input filter checks the key and the client certificate, then stores the
 * key so the output filter can protect the response with it. The client input filter reads the
 * stored key back to validate that response.
 */
namespace Microsoft.Web.Services3.Design {
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Microsoft.Web.Services3.Security.Tokens;
    using Microsoft.Web.Services3.Security;

    public class MutualCertificate11Assertion : SecurityPolicyAssertion {

        /// <summary>
        /// Provider of the service certificate. Filters call GetToken on it once, in their
        /// constructors, and WriteXml serializes it as the serviceToken child element.
        /// </summary>
        private TokenProvider<X509SecurityToken> serviceX509TokenProvider;
        /// <summary>
        /// Provider of the client certificate. Only ClientOutputFilter reads it, and WriteXml
        /// serializes it as the clientToken child element.
        /// </summary>
        private TokenProvider<X509SecurityToken> clientX509TokenProvider;

        public TokenProvider<X509SecurityToken> ClientX509TokenProvider { get { return this.clientX509TokenProvider; } set { this.clientX509TokenProvider = value; } }
        public TokenProvider<X509SecurityToken> ServiceX509TokenProvider { get { return this.serviceX509TokenProvider; } set { this.serviceX509TokenProvider = value; } }

        public MutualCertificate11Assertion() {
        }

        /// <summary>
        /// Each Create method rejects a null context but otherwise ignores it. The new filter is
        /// handed this assertion, so providers set after the filter is built do not affect that
        /// filter's cached tokens.
        /// </summary>
        public override SoapFilter CreateClientInputFilter(FilterCreationContext context) {
            if (context == null) {
                throw new ArgumentNullException("context");
            }
            return new ClientInputFilter(this);
        }

        public override SoapFilter CreateClientOutputFilter(FilterCreationContext context) {
            if (context == null) {
                throw new ArgumentNullException("context");
            }
            return new ClientOutputFilter(this);
        }

        public override SoapFilter CreateServiceInputFilter(FilterCreationContext context) {
            if (context == null) {
                throw new ArgumentNullException("context");
            }
            return new ServiceInputFilter(this);
        }

        public override SoapFilter CreateServiceOutputFilter(FilterCreationContext context) {
            if (context == null) {
                throw new ArgumentNullException("context");
            }
            return new ServiceOutputFilter(this);
        }

        /// <summary>
        /// Returns this assertion's own element name first, then the service provider's extensions,
        /// then the client provider's. A null provider, or a provider returning null, adds nothing.
        /// The list can hold duplicates; Policies.CollectExtensions accepts a repeated name only if
        /// it maps to the same type.
        /// </summary>
        public override IEnumerable<KeyValuePair<string, Type>> GetExtensions() {
            List<KeyValuePair<string, Type>> extensions = new List<KeyValuePair<string, Type>>();
            // Binds the root element name to the runtime type, so a document written by WriteXml
            // can be read back into this class, or into a subclass.
            extensions.Add(new KeyValuePair<string, Type>("mutualCertificate11Security", this.GetType()));
            if (this.serviceX509TokenProvider != null) {
                IEnumerable<KeyValuePair<string, Type>> providerExtensions = this.serviceX509TokenProvider.GetExtensions();
                if (providerExtensions != null) {
                    foreach (KeyValuePair<string, Type> extension in providerExtensions) {
                        extensions.Add(extension);
                    }
                }
            }
            if (this.clientX509TokenProvider != null) {
                IEnumerable<KeyValuePair<string, Type>> providerExtensions = this.clientX509TokenProvider.GetExtensions();
                if (providerExtensions != null) {
                    foreach (KeyValuePair<string, Type> extension in providerExtensions) {
                        extensions.Add(extension);
                    }
                }
            }
            return extensions;
        }

        public override void WriteXml(XmlWriter writer) {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            // The client token is written before the service token because ReadXml only recognises
            // them in that order.
            writer.WriteStartElement("mutualCertificate11Security");
            WriteAttributes(writer);
            if (this.clientX509TokenProvider != null) {
                writer.WriteStartElement("clientToken");
                this.clientX509TokenProvider.WriteXml(writer);
                writer.WriteEndElement();
            }
            if (this.serviceX509TokenProvider != null) {
                writer.WriteStartElement("serviceToken");
                this.serviceX509TokenProvider.WriteXml(writer);
                writer.WriteEndElement();
            }
            WriteElements(writer);
            writer.WriteEndElement();
        }

        public override void ReadXml(XmlReader reader, IDictionary<string, Type> extensions) {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }
            if (extensions == null) {
                throw new ArgumentNullException("extensions");
            }
            // Captured before ReadStartElement advances the reader. An empty element has no end
            // tag, so the child parsing and ReadEndElement must both be skipped for it.
            bool empty = reader.IsEmptyElement;
            ReadAttributes(reader);
            reader.ReadStartElement("mutualCertificate11Security");
            if (!empty) {
                // Both token elements are optional, but clientToken must come before serviceToken.
                // Otherwise the serviceToken check sees the wrong element, and base-class element
                // parsing receives it.
                if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "clientToken") {
                    reader.ReadStartElement();
                    reader.MoveToContent();
                    // The provider type is chosen by the wrapped element's name. For example,
                    // <clientToken><x509 .../></clientToken> looks up "x509", which Policies maps
                    // to X509TokenProvider unless the document declares that name itself.
                    TokenProvider<X509SecurityToken> tokenProvider = CreateExtensionInstance<TokenProvider<X509SecurityToken>>(reader.Name, extensions);
                    tokenProvider.ReadXml(reader, extensions);
                    this.ClientX509TokenProvider = tokenProvider;
                    reader.ReadEndElement();
                }
                if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "serviceToken") {
                    reader.ReadStartElement();
                    reader.MoveToContent();
                    TokenProvider<X509SecurityToken> tokenProvider = CreateExtensionInstance<TokenProvider<X509SecurityToken>>(reader.Name, extensions);
                    tokenProvider.ReadXml(reader, extensions);
                    this.ServiceX509TokenProvider = tokenProvider;
                    reader.ReadEndElement();
                }
                // Any remaining child elements go to the base class before the closing tag is
                // consumed.
                ReadElements(reader, extensions);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Carries the EncryptedKeyToken of one request through the operation state, from the
        /// filter that saw the request to the filter handling its response.
        /// </summary>
        protected class CorrelationState : SerializableTokenWrapper<EncryptedKeyToken> {
            public CorrelationState() {
            }
            public CorrelationState(EncryptedKeyToken token) : base(token) { }
        }

        /// <summary>
        /// Validates the service's response on the client, using the key that ClientOutputFilter
        /// stored when it sent the request.
        /// </summary>
        protected class ClientInputFilter : SecureConversationClientReceiveSecurityFilter {

            public ClientInputFilter(MutualCertificate11Assertion assertion) : base(assertion) { }

            public override IEnumerable<SecurityToken> GetUnattachedTokensCore(SoapContext context) {
                // Looked up under the same service actor that ClientOutputFilter used when storing
                // the state. With no stored key there is nothing to validate against, so the
                // message is rejected with a SecurityFault.
                CorrelationState state = context.OperationState.Get<CorrelationState>(this.GetServiceActor(context.Envelope.CurrentSoap));
                if (state == null || state.Token == null) {
                    throw new SecurityFault(SR.GetString("WSE2010", "MutualCertificate11Assertion"));
                }
                return new SecurityToken[] { state.Token };
            }

            public override void ValidateMessageSecurity(SoapEnvelope envelope, Security security, MessageProtectionRequirements response) {
                if (envelope == null) {
                    throw new ArgumentNullException("envelope");
                }
                if (security == null) {
                    // A null security object is reported as a SecurityFault rather than as an
                    // argument error, unlike the other null arguments.
                    throw new SecurityFault(SR.GetString("WSE2009", "MutualCertificate11Assertion"));
                }
                if (response == null) {
                    throw new ArgumentNullException("response");
                }
                CorrelationState state = envelope.Context.OperationState.Get<CorrelationState>(this.GetServiceActor(envelope.CurrentSoap));
                if (state == null || state.Token == null) {
                    throw new InvalidOperationException(SR.GetString("WSE2017"));
                }
                // The response must meet the configured rules with X509 token types on both sides,
                // and with the stored encrypted key as the expected protection token.
                if (!response.AreRequirementsSatisfied(this, envelope, security, RequireDerivedKeys, this.MessageProtectionOrder, RequireSignatureConfirmation, typeof(X509SecurityToken), typeof(X509SecurityToken), null, state.Token)) {
                    throw new SecurityFault(SR.GetString("WSE2005", "MutualCertificate11Assertion"));
                }
            }
        }

        protected class ServiceInputFilter : SecureConversationServiceReceiveSecurityFilter {

            /// <summary>
            /// The service certificate from the provider, or null when no provider is set.
            /// CredentialSet.ProvideServiceToken receives it together with the current actor each
            /// time it is needed.
            /// </summary>
            private X509SecurityToken serviceX509Token;

            public ServiceInputFilter(MutualCertificate11Assertion assertion) : base(assertion) {
                if (assertion.ServiceX509TokenProvider != null) {
                    this.serviceX509Token = assertion.ServiceX509TokenProvider.GetToken();
                }
            }

            /// <summary>
            /// Offers the service certificate as a token the message does not carry, for use by the
            /// base filter while it processes the request.
            /// </summary>
            public override IEnumerable<SecurityToken> GetUnattachedTokens(SoapContext context) {
                return new SecurityToken[] { CredentialSet.ProvideServiceToken(this.serviceX509Token, this.GetServiceActor(context.Envelope.CurrentSoap)) };
            }

            public override void ValidateMessageSecurity(SoapEnvelope envelope, Security security, MessageProtectionRequirements request) {
                if (envelope == null) {
                    throw new ArgumentNullException("envelope");
                }
                if (security == null) {
                    throw new SecurityFault(SR.GetString("WSE2009", "MutualCertificate11Assertion"));
                }
                if (request == null) {
                    throw new ArgumentNullException("request");
                }

                // Find client X509 token
                X509SecurityToken clientX509Token;
                // The two failure cases are told apart by whether the out value is null, and each
                // raises a differently worded SecurityFault. The same pattern is used for the
                // encrypted key below.
                if (!security.Tokens.TryGetUniqueToken<X509SecurityToken>(out clientX509Token)) {
                    if (clientX509Token == null) {
                        throw new SecurityFault(SR.GetString("WSE2008", "X509SecurityToken"));
                    }
                    else {
                        throw new SecurityFault(SR.GetString("WSE2007", "X509SecurityToken"));
                    }
                }

                // Find correlation token
                EncryptedKeyToken correlationToken;
                if (!security.Tokens.TryGetUniqueToken<EncryptedKeyToken>(out correlationToken)) {
                    if (correlationToken == null) {
                        throw new SecurityFault(SR.GetString("WSE2008", "EncryptedKeyToken"));
                    }
                    else {
                        throw new SecurityFault(SR.GetString("WSE2007", "EncryptedKeyToken"));
                    }
                }
                X509SecurityToken serviceX509Token = CredentialSet.ProvideServiceToken(this.serviceX509Token, this.GetServiceActor(envelope.CurrentSoap));
                // Rejects a request whose encrypted key was not made for this service's
                // certificate.
                if (!correlationToken.IsEncryptedFor(serviceX509Token)) {
                    throw new SecurityFault(SR.GetString("WSE2006"));
                }

                // Check authenticity
                if (!request.AreRequirementsSatisfied(this, envelope, security, RequireDerivedKeys, this.MessageProtectionOrder, false, typeof(X509SecurityToken), typeof(X509SecurityToken), new SecurityToken[] { clientX509Token }, null)) {
                    // Reached when the request fails its protection rules. These are checked with
                    // signature confirmation off and with the client certificate passed as the
                    // expected additional token.
                    throw new SecurityFault(SR.GetString("WSE2005", "MutualCertificate11Assertion"));
                }
                // Stored only after every check has passed. ServiceOutputFilter reads this state
                // to protect the response with the same key.
                envelope.Context.OperationState.Set(new CorrelationState(correlationToken));
                // store the client token 
                string actor = this.GetServiceActor(envelope.CurrentSoap);
                // Records the client and service certificates for this actor. When the actor is
                // the empty string, the client certificate also becomes the context's identity
                // token.
                envelope.Context.Credentials.SetCredentials(new CredentialSet(clientX509Token, serviceX509Token), actor);
                if (actor == String.Empty) {
                    envelope.Context.IdentityToken = clientX509Token;
                }
            }
        }

        /// <summary>
        /// Secures outgoing requests on the client. It fetches both certificates once, at
        /// construction; a null provider leaves the matching field null.
        /// </summary>
        protected class ClientOutputFilter : SecureConversationClientSendSecurityFilter {

            private X509SecurityToken serviceX509Token;
            private X509SecurityToken clientX509Token;
            public ClientOutputFilter(MutualCertificate11Assertion assertion) : base(assertion) {
                if (assertion.ServiceX509TokenProvider != null) {
                    this.serviceX509Token = assertion.ServiceX509TokenProvider.GetToken();
                }
                if (assertion.ClientX509TokenProvider != null) {
                    this.clientX509Token = assertion.ClientX509TokenProvider.GetToken();
                }
            }

            public override void SecureMessage(SoapEnvelope envelope, Security security, MessageProtectionRequirements request) {
                if (envelope == null) {
                    throw new ArgumentNullException("envelope");
                }
                if (security == null) {
                    throw new ArgumentNullException("security");
                }
                if (request == null) {
                    throw new ArgumentNullException("request");
                }
                // The client certificate is carried in the message itself. The service's input
                // filter requires a unique X509 token in the header.
                security.Tokens.Add(CredentialSet.ProvideClientToken(this.clientX509Token, this.GetServiceActor(envelope.CurrentSoap)));
                // A new encrypted key is made for every outgoing message and addressed to the
                // service certificate resolved for the current actor.
                EncryptedKeyToken correlationToken = new EncryptedKeyToken(CredentialSet.ProvideServiceToken(this.serviceX509Token, this.GetServiceActor(envelope.CurrentSoap)));
                security.Tokens.Add(correlationToken);
                // The same key token is passed in both key positions, and the client certificate
                // is passed as the additional token. Signature confirmation is off for the
                // request.
                request.Protect(envelope, security, correlationToken, correlationToken, RequireDerivedKeys, this.MessageProtectionOrder,
                    false, new SecurityToken[] { CredentialSet.ProvideClientToken(this.clientX509Token, this.GetServiceActor(envelope.CurrentSoap)) }, null, null);
                // Store state for validation in the client input filter.
                envelope.Context.OperationState.Set(new CorrelationState(correlationToken), this.GetServiceActor(envelope.CurrentSoap));
            }
        }

        /// <summary>
        /// Secures the service's response with the key taken from the validated request.
        /// </summary>
        protected class ServiceOutputFilter : SecureConversationServiceSendSecurityFilter {
            public ServiceOutputFilter(MutualCertificate11Assertion assertion) : base(assertion) { }

            public override void SecureMessage(SoapEnvelope envelope, Security security, MessageProtectionRequirements response) {
                if (envelope == null) {
                    throw new ArgumentNullException("envelope");
                }
                if (security == null) {
                    throw new ArgumentNullException("security");
                }
                if (response == null) {
                    throw new ArgumentNullException("response");
                }

                // Get the correlation token from state
                CorrelationState state = envelope.Context.OperationState.Get<CorrelationState>();
                // Thrown when no request key was stored for this operation, for example when
                // ServiceInputFilter did not accept a request first.
                if (state == null || state.Token == null) {
                    throw new InvalidOperationException(SR.GetString("WSE2011", "MutualCertificate11Assertion"));
                }

                // Reusing the request's key lets the client's input filter validate the response
                // against the key it stored on sending.
                response.Protect(envelope, security, state.Token, state.Token, RequireDerivedKeys, this.MessageProtectionOrder, RequireSignatureConfirmation, null, null, null);
            }
        }
    }
}
