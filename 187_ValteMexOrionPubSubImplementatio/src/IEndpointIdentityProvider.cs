/*
 * Supplies the WCF endpoint identity to use for a given service URI.
 */
using System;
using System.ServiceModel;

namespace ValteMex.Orion.PubSub.Implementation
{
	public interface IEndpointIdentityProvider
	{
		EndpointIdentity GetIdentity(Uri uri);
	}
}
