/*
 * Applies certificate authentication settings to a set of WCF client credentials.
 */
using System.ServiceModel.Description;

namespace ValteMex.Orion.PubSub.Implementation
{
	public interface IEndpointSecurityConfigurator
	{
		void ConfigureCertificateAuthentication(ClientCredentials credentials);
	}
}
