/*
 * Implements IProxyConfig by handing each BasicHttpBinding to the delegate given at construction.
 * Credential setup reports true without touching the credential, and Export returns no proxy
 * details.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Security;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Orion.Licensing.Initialization
{
    class CoreHttpProxyConfig : IProxyConfig
    {
        private readonly Action<BasicHttpBinding> _configureBinding;

        public
        CoreHttpProxyConfig(
            Action<BasicHttpBinding> configureBinding)
        {
            _configureBinding = configureBinding;
        }

        public
        void
        ConfigureBinding(
            BasicHttpBinding binding)
        {
            // A null delegate leaves the binding as it was.
            _configureBinding?.Invoke(binding);
        }

        public
        bool
        ConfigureCredential(
            UserNamePasswordClientCredential clientCredential)
        {
            return true;
        }

        public
        ProxyDetails
        Export()
        {
            return null;
        }
    }
}
