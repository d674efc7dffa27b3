using System.Collections.Generic;

namespace ValteMex.Data.Federation
{
    /// <summary>
	/// Contains registry information for federated sites.
	/// </summary>
	public interface IFederatedSiteRegistry
    {
        /// <summary>
        /// Gets site registry information.
        /// </summary>
        IEnumerable<IFederatedSiteInfo> Sites { get; }

        /// <summary>
        /// Gets an instance site information for a data provider name.
        /// </summary>
        IFederatedSiteInfo GetSiteForProvider(string providerName);
    }
}
