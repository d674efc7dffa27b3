using System.ServiceModel.Description;

using ValteMex.Orion.Channels.Security;

namespace ValteMex.Orion.PubSub.Implementation
{
    /// <summary>
    /// Orion-endpoint-security configurator
    /// </summary>
    internal class OrionEndpointSecurityAdapter
        : IEndpointSecurityConfigurator
    {
        /// <summary>
        /// Gets static instance
        /// </summary>
        public static IEndpointSecurityConfigurator Instance
        {
            // The nested class defers creating the singleton until it is first used.
            get { return Static.Singleton; }
        }

        /// <summary>
        /// Adapts the static security helper to the injectable interface.
        /// </summary>
        void IEndpointSecurityConfigurator.ConfigureCertificateAuthentication(ClientCredentials credentials)
        {
            WcfSecurityExtensions.ConfigureCertificateAuthentication(credentials);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrionEndpointSecurityAdapter"/> class.
        /// </summary>
        public OrionEndpointSecurityAdapter()
        {
        }

        /// <summary>
        /// Nested Static class
        /// </summary>
        static class Static
        {
            internal static readonly IEndpointSecurityConfigurator Singleton = new OrionEndpointSecurityAdapter();
        }
    }
}
