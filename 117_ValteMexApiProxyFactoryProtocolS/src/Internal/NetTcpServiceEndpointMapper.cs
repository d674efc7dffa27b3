/*
 * Turns a net.tcp endpoint descriptor into a WCF service endpoint with a custom binding, and
 * creates client channels from a factory built on that endpoint. Binding elements are appended in
 * a fixed order: transaction flow and binary encoding, then optional message security, then
 * optional stream security, and the TCP transport last, as CustomBinding requires. Each created
 * channel gets an engine-identity extension that the message inspector later turns into a header.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf.Internal
{
    internal class NetTcpServiceEndpointMapper : WcfServiceEndpointMapperBase<NetTcpEndpointDescriptor>
    {
        private readonly IEngineIdentityChannelExtensionFactory _channelExtensionFactory;

        public NetTcpServiceEndpointMapper(IEngineIdentityChannelExtensionFactory channelExtensionFactory)
        {
            _channelExtensionFactory = channelExtensionFactory ?? throw new ArgumentNullException(nameof(channelExtensionFactory));
        }

        /// <summary>
        /// Validates the descriptor's security combination and builds an endpoint for TApi's
        /// contract; an unsupported combination throws before any endpoint exists.
        /// </summary>
        public override ServiceEndpoint GetServiceEndpoint<TApi>(NetTcpEndpointDescriptor tcpDescriptor)
        {
            // The encoder's array and string reader quotas are raised to int.MaxValue so that
            // large payloads are not rejected while decoding.
            var bindingElements = new List<BindingElement>
            {
                // we need that tx flow is enabled always to support long running distributed work (when client has enlisted transaction)
                new TransactionFlowBindingElement(), // if there is no transaction present this will not cause any harm

                //not sure if we need .net binary format - we may need it for OOB cross-site communication, but we can negotiate it dynamically in following versions
                new BinaryMessageEncodingBindingElement
                {
                    ReaderQuotas = {MaxArrayLength = int.MaxValue, MaxStringContentLength = int.MaxValue}
                }
            };

            // Only these pairs pass: None with credential None; OverTransport with Certificate or
            // Windows, which add no element here; WithMessage with UserName or Certificate. For
            // example, OverTransport with UserName throws InvalidOperationException, while an
            // undefined enum value throws ArgumentOutOfRangeException.
            switch (tcpDescriptor.ClientAuthenticationMode)
            {
                case ClientAuthenticationMode.None:
                    if (tcpDescriptor.ClientCredentialType != ClientCredentialType.None)
                    {
                        throw new InvalidOperationException("Unsupported authentication mode.");
                    }
                    break;
                case ClientAuthenticationMode.OverTransport:
                    switch (tcpDescriptor.ClientCredentialType)
                    {
                        case ClientCredentialType.None:
                        case ClientCredentialType.UserName:
                            throw new InvalidOperationException("Unsupported authentication mode.");
                        case ClientCredentialType.Certificate:
                        case ClientCredentialType.Windows:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(tcpDescriptor.ClientCredentialType), tcpDescriptor.ClientCredentialType, null);
                    }
                    break;
                case ClientAuthenticationMode.WithMessage:
                    // Orion events: TransportWithMessageCredential
                    //   however, CredentialType None is not supported, thus WithMessage is not usable for us
                    switch (tcpDescriptor.ClientCredentialType)
                    {
                        case ClientCredentialType.UserName:
                            // The message-security element is added before the TransportSecurity
                            // switch so that it precedes the stream-security and transport
                            // elements in the binding.
                            bindingElements.Add(SecurityBindingElement.CreateSecureConversationBindingElement(SecurityBindingElement.CreateUserNameOverTransportBindingElement()));
                            break;
                        case ClientCredentialType.Certificate:
                            bindingElements.Add(SecurityBindingElement.CreateSecureConversationBindingElement(SecurityBindingElement.CreateCertificateOverTransportBindingElement()));
                            break;
                        case ClientCredentialType.None:
                        case ClientCredentialType.Windows:
                            throw new InvalidOperationException("Unsupported authentication mode.");
                        default:
                            throw new ArgumentOutOfRangeException(nameof(tcpDescriptor.ClientCredentialType), tcpDescriptor.ClientCredentialType, null);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(tcpDescriptor.ClientAuthenticationMode), tcpDescriptor.ClientAuthenticationMode, null);
            }

            // Each security case appends its stream-upgrade element and then jumps to the None
            // case. As a result the transport element always comes last, and every valid path
            // returns from that case.
            switch (tcpDescriptor.TransportSecurity)
            {
                case TransportSecurity.WindowsStream:
                    bindingElements.Add(new WindowsStreamSecurityBindingElement());
                    goto case TransportSecurity.None;
                // The TLS stream element sets RequireClientCertificate and uses the default
                // identity verifier to check the server's identity.
                case TransportSecurity.SslStream:
                    // this is used by Orion event sending in federated environments
                    bindingElements.Add(new SslStreamSecurityBindingElement
                    {
                        RequireClientCertificate = true,
                        IdentityVerifier = IdentityVerifier.CreateDefault()
                    });
                    goto case TransportSecurity.None;
                case TransportSecurity.None:
                    // Buffer and message size limits are set to int.MaxValue to match the encoder
                    // quotas; port sharing follows the descriptor, which defaults to enabled.
                    bindingElements.Add(new TcpTransportBindingElement
                    {
                        PortSharingEnabled = tcpDescriptor.PortSharing,
                        MaxBufferSize = int.MaxValue,
                        MaxReceivedMessageSize = int.MaxValue
                    });

                    var uri = GetUri(tcpDescriptor);

                    return new ServiceEndpoint(ContractDescription.GetContract(typeof(TApi)), new CustomBinding(bindingElements), new EndpointAddress(uri));

                default:
                    throw new ArgumentOutOfRangeException(nameof(tcpDescriptor.TransportSecurity), tcpDescriptor.TransportSecurity, null);
            }
        }

        public override TApi CreateChannel<TApi>(ChannelFactory<TApi> channelFactory, NetTcpEndpointDescriptor endpointDescriptor)
        {
            TApi apiChannel;
            if (endpointDescriptor.DynamicPort)
            {
                var listenUri = GetUri(endpointDescriptor, 0);
                var dialUri = GetUri(endpointDescriptor);
                apiChannel = channelFactory.CreateChannel(new EndpointAddress(listenUri), dialUri);
            }
            else
            {
                apiChannel = channelFactory.CreateChannel();
            }

            // The extension is added before the pool opens the channel, so the inspector finds it
            // on the first request.
            var engineIdentityExtension = _channelExtensionFactory.Create(endpointDescriptor.EngineIdentity);
            ((IClientChannel)apiChannel).Extensions.Add(engineIdentityExtension);
            
            return apiChannel;
        }

        protected override NetTcpEndpointDescriptor ConstructEndpointDescriptor(Uri listenUri, TransportSecurity transportSecurity, ClientAuthenticationMode clientAuthenticationMode, ClientCredentialType clientCredentialType)
        {
            return new NetTcpEndpointDescriptor
            {
                Hostname = listenUri.Host,
                Port = listenUri.Port,
                EndpointPath = listenUri.AbsolutePath,
                TransportSecurity = transportSecurity,
                ClientAuthenticationMode = clientAuthenticationMode,
                ClientCredentialType = clientCredentialType
            };
        }

        /// <summary>
        /// A non-null portOverride replaces the descriptor's port; null keeps the descriptor's
        /// port.
        /// </summary>
        private static Uri GetUri(NetTcpEndpointDescriptor endpointDescriptor, int? portOverride = default)
        {
            var uriBuilder = new UriBuilder
            {
                Scheme = Uri.UriSchemeNetTcp,
                Host = endpointDescriptor.Hostname,
                Port = portOverride ?? endpointDescriptor.Port,
                Path = endpointDescriptor.EndpointPath
            };
            return uriBuilder.Uri;
        }
    }
}
