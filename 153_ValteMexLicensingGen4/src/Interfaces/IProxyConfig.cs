using System.ServiceModel;
using System.ServiceModel.Security;

using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    /// <summary>
    /// Implement this interface to augment the proxy configuration used by the licensing client.
    /// Use the <see cref="LicenseServiceProxy.Configure(System.Action{IProxyConfig})"/> method to inject
    /// your configuration.
    /// </summary>
    public interface IProxyConfig
    {
        /// <summary>
        /// Augments the <see cref="BasicHttpBinding"/> used when contacting licensing.
        /// This can be used for example to increase the timeout.
        /// </summary>
        /// <param name="binding">Binding used for the proxy.</param>
        void ConfigureBinding(BasicHttpBinding binding);

        /// <summary>
        /// Augments the <see cref="UserNamePasswordClientCredential"/> used when contacting licensing.
        /// This can be used for example to provide proxy authentication information.
        /// </summary>
        /// <param name="clientCredential"></param>
        /// <returns></returns>
        bool ConfigureCredential(UserNamePasswordClientCredential clientCredential);

        /// <summary>
        /// Exports whether internet connectivity is possible (<see cref="ProxyType"/> is set to None also)
        /// and details about the <see cref="BasicHttpBinding"/> and <see cref="UserNamePasswordClientCredential"/> used for licensing communication.
        /// </summary>
        /// <returns>Proxy configuration details.</returns>
        ProxyDetails Export();
    }
}
