using System;
using System.ServiceModel;

using ValteMex.Orion.Channels.Security;

namespace ValteMex.Orion.PubSub.Implementation
{
    /// <summary>
    /// Orion-endpoint-identity provider
    /// </summary>
    internal class OrionEndpointIdentityAdapter
        : IEndpointIdentityProvider
    {
        /// <summary>
        /// Gets static instance
        /// </summary>
        public static IEndpointIdentityProvider Instance
        {
            // The nested class defers creating the singleton until it is first used.
            get { return Static.Singleton; }
        }

        /// <summary>
        /// Forwards to the static identity provider so it can be injected as an interface.
        /// </summary>
        EndpointIdentity IEndpointIdentityProvider.GetIdentity(Uri uri)
        {
            return OrionEndpointIdentityProvider.GetIdentity(uri);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrionEndpointIdentityAdapter"/> class.
        /// </summary>
        public OrionEndpointIdentityAdapter()
        {
        }

        /// <summary>
        /// Nested Static class
        /// </summary>
        static class Static
        {
            internal static readonly IEndpointIdentityProvider Singleton = new OrionEndpointIdentityAdapter();
        }
    }
}
