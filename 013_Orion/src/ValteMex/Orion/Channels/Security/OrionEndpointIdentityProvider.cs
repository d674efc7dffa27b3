using System;
using System.ServiceModel;
using ValteMex.Orion.Security;

namespace ValteMex.Orion.Channels.Security
{
	/// <summary>
	/// The identity a client expects of an Orion service: the DNS name of the Orion certificate
	/// that the service presents, whatever host the URI names.
	/// </summary>
	public static class OrionEndpointIdentityProvider
	{
		public static EndpointIdentity GetIdentity(Uri uri)
		{
			if (uri == null)
				throw new ArgumentNullException(nameof(uri));

			return EndpointIdentity.CreateDnsIdentity(CryptoHelper.GetOrionCertificateName());
		}
	}
}
