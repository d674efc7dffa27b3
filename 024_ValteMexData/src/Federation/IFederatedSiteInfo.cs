using System;
using System.Collections.Generic;

namespace ValteMex.Data.Federation
{
    /// <summary>
    /// Contains registry information for federated data sources.
    /// </summary>
    public interface IFederatedSiteInfo
    {
        /// <summary>
        /// The instance site identifier associated with this federated site.
        /// </summary>
        int InstanceSiteId { get; }

        /// <summary>
        /// The uri to access this federated site.
        /// </summary>
        String Uri { get; }

        /// <summary>
        /// The name of the data provider which provides index information for this site.
        /// </summary>
        String ProviderName { get; }

        /// <summary>
        /// Contains a set of system identifiers. Typically this will contain a fqdn to uniquely identify the site.
        /// </summary>
        HashSet<String> SystemIdentifiers { get; }

        /// <summary>
        /// Indicates if entities outside of this schema's namespace should be included
        /// when resolving entities on this server.  This is primarily used to support 
        /// NPM cluster mode for combining all cluster member entities into a single 
        /// cluster member.
        /// </summary>
        bool AlwaysIncludeEntities { get; }

        /// <summary>
        /// The version of the federated site.
        /// </summary>
        Version SwisVersion { get; }
    }
}
