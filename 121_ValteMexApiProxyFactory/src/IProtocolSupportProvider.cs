using System.Collections.Generic;

namespace ValteMex.ApiProxyFactory
{
    /// <summary>
    /// Returns list of supported protocols
    /// </summary>
    public interface IProtocolSupportProvider
    {
        /// <summary>
        /// Each entry is matched to descriptors by its ConnectionType.
        /// </summary>
        IEnumerable<IProtocolSupport> GetSupportedProtocols();
    }
}
