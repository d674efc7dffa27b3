using System;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace ValteMex.HighAvailability.Contract
{
    /// <summary>
    /// Keeps the binding, host, client and endpoint identity security settings in step, so both
    /// ends of the channel agree.
    /// </summary>
    public interface IWcfSecurityConfigurator
    {
        /// <summary>
        /// Host and clients must use the same binding security or the channel cannot be opened.
        /// </summary>
        NetTcpSecurity GetNetTcpBindingSecurity();

        /// <summary>
        /// Configure authentication for WCF service host
        /// </summary>
        /// <param name="credentials">wcf service host service credentials</param>
        void ConfigureAuthentication(ServiceCredentials credentials);

        /// <summary>
        /// Configure authentication for WCF service client
        /// </summary>
        /// <param name="credentials">wcf client credentials</param>
        void ConfigureAuthentication(ClientCredentials credentials);

        /// <summary>
        /// Create identity to assign to endpoint address
        /// </summary>
        /// <param name="uri">WCF service endpoint URI</param>
        /// <returns>Instance of EndpointIdentity type</returns>
        EndpointIdentity GetIdentity(Uri uri);
    }
}
