/*
 * Supplies proxy settings for WCF basic HTTP bindings from a delegate that is invoked again on
 * every call, so changes in its source are picked up. Binding and credential setup both hand the
 * current details to ProxyUtils. Credentials are applied only when LicenseServices.IsTrustedCaller
 * accepts the calling assembly, and Export returns a clone of the details.
 */
using System;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Security;
using JetBrains.Annotations;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Management
{
    /// <summary>
    /// Provides default implementation for proxy configuration, for either editor or SDK.
    /// </summary>
    [PublicAPI]
    public class DefaultProxyConfig : IProxyConfig
    {
        /// <summary>
        /// Each use goes through ?.Invoke, so a null delegate produces null details instead of
        /// throwing.
        /// </summary>
        [NotNull]
        private readonly Func<ProxyDetails> _detailsDelegate;

        /// <summary>
        /// Initializes a new proxy configuration manager.
        /// </summary>
        // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
        public DefaultProxyConfig(Func<ProxyDetails> detailsDelegate)
        {
            _detailsDelegate = detailsDelegate;
        }

        /// <inheritdoc />
        public void ConfigureBinding(BasicHttpBinding binding)
        {
            // With no delegate, ProxyUtils receives null details.
            ProxyUtils.ConfigureBinding(binding, _detailsDelegate?.Invoke());
        }

        /// <inheritdoc />
        public bool ConfigureCredential(UserNamePasswordClientCredential clientCredential)
        {
            // GetCallingAssembly names the assembly of the method that called this one. When that
            // assembly is rejected, false is returned and the credential is left untouched.
            if (!LicenseServices.IsTrustedCaller(Assembly.GetCallingAssembly()))
                return false;
            return ProxyUtils.ConfigureCredential(clientCredential, _detailsDelegate?.Invoke());
        }

        /// <inheritdoc />
        public virtual ProxyDetails Export() => _detailsDelegate?.Invoke()?.Clone();
    }
}
