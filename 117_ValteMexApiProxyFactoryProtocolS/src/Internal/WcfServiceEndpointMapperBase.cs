/*
 * Turns a service endpoint discovered from metadata into a typed endpoint descriptor by inspecting
 * its binding, and leaves the reverse direction, building a service endpoint and creating a
 * channel, to derived classes. The listen address is passed through ReplaceHost with localhost and
 * a machine name. The binding elements decide the transport security, and a transport security
 * element or the transport kind decides the client authentication mode and credential type. The
 * derived class then builds the concrete descriptor from these four values.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security.Tokens;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf.Internal
{
	/// <summary>
	/// Base WCF endpoint mapper with strongly typed <see cref="IWcfEndpointDescriptor"/>. This simplifies the mapper implementation.
	/// </summary>
	/// <typeparam name="TEndpointDescriptor">An implementation of <see cref="IWcfEndpointDescriptor"/> servicing this mapper</typeparam>
	/// <seealso cref="IWcfConnectionDescriptorToServiceEndpointMapper"/>
	internal abstract class WcfServiceEndpointMapperBase<TEndpointDescriptor> where TEndpointDescriptor : IWcfEndpointDescriptor
	{
		#region Public API
		public abstract ServiceEndpoint GetServiceEndpoint<TApi>(TEndpointDescriptor endpointDescriptor);
		public abstract TApi CreateChannel<TApi>(ChannelFactory<TApi> channelFactory, TEndpointDescriptor endpointDescriptor);

		public TEndpointDescriptor GetEndpointDescriptor(ServiceEndpoint serviceEndpoint, ServiceDescription serviceDescription, string fqdnComputerName = null)
		{
			if (serviceEndpoint == null)
				throw new ArgumentNullException(nameof(serviceEndpoint));
			if (serviceDescription == null)
				throw new ArgumentNullException(nameof(serviceDescription));

			// When no machine name is passed, the local machine FQDN from
			// LocalMachineHostnameProvider is handed to ReplaceHost instead.
			Uri wcfListenUri = serviceEndpoint.ListenUri.ReplaceHost(
				"localhost",
				fqdnComputerName ?? LocalMachineHostnameProvider.GetFqdnComputerName()
			);

			// Wrapping the binding in a CustomBinding exposes its elements uniformly so they can
			// be searched by type, whatever the original binding class.
			var customBinding = new CustomBinding(serviceEndpoint.Binding);
			TransportSecurity transportSecurity;
			// Order matters: the SSL and Windows stream elements derive from
			// StreamUpgradeBindingElement, so they are checked first and only other stream
			// upgrades are rejected.
			if (customBinding.Elements.Find<SslStreamSecurityBindingElement>() != null)
			{
				transportSecurity = TransportSecurity.SslStream;
			}
			else if (customBinding.Elements.Find<WindowsStreamSecurityBindingElement>() != null)
			{
				transportSecurity = TransportSecurity.WindowsStream;
			}
			else if (customBinding.Elements.Find<StreamUpgradeBindingElement>() != null)
			{
				throw new NotSupportedException($"Unsupported transport security of an endpoint '{serviceEndpoint.Name}' of a service '{serviceDescription.ConfigurationName}'");
			}
			else
			{
				transportSecurity = TransportSecurity.None;
			}

			var clientAuthenticationMode = ClientAuthenticationMode.None;
			var clientCredentialType = ClientCredentialType.None;
			// Message credentials appear as a TransportSecurityBindingElement; only a secure
			// conversation token whose bootstrap carries a signed-encrypted user name token or an
			// endorsing X.509 token is accepted, user name winning when both exist, and every
			// other layout throws NotSupportedException.
			var transportSecurityBindingElement = customBinding.Elements.Find<TransportSecurityBindingElement>();
			if (transportSecurityBindingElement != null)
			{
				var secureConversationSecurityTokenParameters = transportSecurityBindingElement.EndpointSupportingTokenParameters.Endorsing
					.OfType<SecureConversationSecurityTokenParameters>()
					.FirstOrDefault();
				if (secureConversationSecurityTokenParameters != null)
				{
					clientAuthenticationMode = ClientAuthenticationMode.WithMessage;
					if (secureConversationSecurityTokenParameters.BootstrapSecurityBindingElement.EndpointSupportingTokenParameters.SignedEncrypted
					.OfType<UserNameSecurityTokenParameters>().Any()) {
						clientCredentialType = ClientCredentialType.UserName;
					}
					else if (secureConversationSecurityTokenParameters.BootstrapSecurityBindingElement.EndpointSupportingTokenParameters.Endorsing
					.OfType<X509SecurityTokenParameters>().Any()) {
						clientCredentialType = ClientCredentialType.Certificate;
					}
					else {
						throw new NotSupportedException($"Unsupported client authentication and credential type settings of an endpoint '{serviceEndpoint.Name}' of a service '{serviceDescription.ConfigurationName}'");
					}
				}
				else
				{
					throw new NotSupportedException($"Unsupported client authentication and credential type settings of an endpoint '{serviceEndpoint.Name}' of a service '{serviceDescription.ConfigurationName}'");
				}
			}
			else if (transportSecurity == TransportSecurity.WindowsStream)
			{
				clientAuthenticationMode = ClientAuthenticationMode.OverTransport;
				clientCredentialType = ClientCredentialType.Windows;
			}
			else if (transportSecurity == TransportSecurity.SslStream)
			{
				clientAuthenticationMode = ClientAuthenticationMode.OverTransport;
				clientCredentialType = ClientCredentialType.Certificate;
			}

			return ConstructEndpointDescriptor(
					   wcfListenUri,
					   transportSecurity,
					   clientAuthenticationMode,
					   clientCredentialType
			);
		}
		#endregion

		#region Private & protected helper methods

		protected abstract TEndpointDescriptor ConstructEndpointDescriptor(
			Uri listenUri,
			TransportSecurity transportSecurity,
			ClientAuthenticationMode clientAuthenticationMode,
			ClientCredentialType clientCredentialType
		);
		#endregion
	}

}
