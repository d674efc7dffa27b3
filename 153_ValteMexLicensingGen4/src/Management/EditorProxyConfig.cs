using System;
using JetBrains.Annotations;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Management
{
    /// <summary>
    /// Provides access to the proxy configuration that can be used even after retrieving a proxy.
    /// </summary>
    [PublicAPI]
    public class EditorProxyConfig : DefaultProxyConfig
    {
        /// <summary>
        /// Initializes a new proxy configuration manager suitable for use while editing.
        /// </summary>
        // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
        public EditorProxyConfig(Func<ProxyDetails> detailsDelegate) : base(detailsDelegate)
        {
        }
    }
}
