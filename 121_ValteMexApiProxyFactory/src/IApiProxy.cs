using System;

namespace ValteMex.ApiProxyFactory
{
    /// <remarks>
    /// This is one per API type per SWIS instance (SIP can have multiple instances in the same domain)
    /// </remarks>
    public interface IApiProxy<out TApi> : IDisposable
    {
        /// <summary>
        /// The API instance this proxy exposes until it is disposed.
        /// </summary>
        TApi Api { get; }
    }
}
