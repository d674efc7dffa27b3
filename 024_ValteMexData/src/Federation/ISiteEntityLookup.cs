using ValteMex.Data.Entity.SchemaModel;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Data.Federation
{
    /// <summary>
    /// Provides a mapping of entities to sites.  Used for federation.
    /// </summary>
    public interface ISiteEntityLookup
    {
        /// <summary>
        /// The local site id.
        /// </summary>
        int LocalSiteId { get; }

        /// <summary>
        /// Gets the provider for a specific entity type.
        /// </summary>
        /// <param name="entityType">The entity type to retrieve the provider for.</param>
        /// <returns>The provider for a specific entity type.</returns>
        string GetProviderForEntity(IEntityType entityType);

        /// <summary>
        /// Maps a list of entities to sites.
        /// </summary>
        /// <param name="entityTypes">The entities to map to sites.</param>
        /// <returns>Entities mapped to InstanceSiteIds</returns>
        ILookup<int, IEntityType> MapEntitiesToSites(
            IEnumerable<IEntityType> entityTypes);

        /// <summary>
        /// Returns the site id for a specific entity.
        /// </summary>
        /// <param name="entityType">The entity.</param>
        /// <returns>The site id for this entity. The local site id if the entity cannot be found.</returns>
        int GetSiteId(IEntityType entityType);

        /// <summary>
        /// Determines if a uri string refers to a remote host.
        /// </summary>
        /// <param name="uriString">The uri string to check for remote indications.</param>
        /// <returns>true if the uri refers to a remote host.</returns>
        /// <remarks>
        /// Note that the functions like IsUriForRemoteHost and IsRemoteHost don't follow 
        /// the I-style naming convention because the method signatures are too similar.
        /// </remarks>
        bool IsUriForRemoteHost(string uriString);

        /// <summary>
        /// Determines if a host refers to a remote host.
        /// </summary>
        /// <param name="host">The host to check for remote indications.</param>
        /// <returns>true if the host refers to a remote host.</returns>
        bool IsRemoteHost(string host);

        /// <summary>
        /// Gets the IFederatedSiteInfo object for a specific host.
        /// </summary>
        /// <param name="swisHost">The host to find the site for.</param>
        /// <returns>The site that matches the host supplied.  null of the host does not match any sites.</returns>
        IFederatedSiteInfo GetSiteForHost(string swisHost);

        /// <summary>
        /// Gets the site info based on the uri.
        /// </summary>
        /// <param name="uriString">The uri to map to a site info object.</param>
        /// <returns>The site info.</returns>
        IFederatedSiteInfo GetSiteInfoForUri(string uriString);

        /// <summary>
        /// Gets an site id based on a uri.
        /// </summary>
        /// <param name="uriString">The uri to map to a site.</param>
        /// <returns>A site id or -1 if one cannot be found.</returns>
        int GetSiteIdForUri(string uriString);
    }
}
