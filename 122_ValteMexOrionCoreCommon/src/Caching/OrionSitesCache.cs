using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ValteMex.InformationService.Linq.Plugins;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Orion.Core.Common.Caching
{
    /// <summary>
    ///  Cache implementation to fetch sites.
    /// </summary>
    public class OrionSitesCache: BaseCache<OrionSite, int>
    {
        /// <summary>
        /// The singleton loads sites from the information service. Tests can pass their own loader
        /// through the public constructor.
        /// </summary>
        private static readonly Lazy<OrionSitesCache> lazy = new Lazy<OrionSitesCache>(() => new OrionSitesCache());

        /// <summary>
        ///  Singleton instance for OrionSitesCache.
        /// </summary>
        public static OrionSitesCache Instance
        {
            get
            {
                return lazy.Value;
            }
        }

        private OrionSitesCache(): this(LoadOrionSites)
        {
        }

        /// <summary>
        ///  Public constructor to keep the OrionSiteCache mockable for unit tests. 
        /// </summary>
        /// <param name="loaderFunc">Function to load cache.</param>
        public OrionSitesCache(Func<List<OrionSite>> loaderFunc)
        {
            // GetSite is passed as the retrieve function, so GetValue always runs a fresh query.
            CacheManager = new CacheManger<OrionSite, int>(GetSite, loaderFunc);
        }

        private static List<OrionSite> LoadOrionSites()
        {
            return GetOrionSites(o => true);
        }

        private static List<OrionSite> GetOrionSites(Func<OrionSite, bool> whereFunc)
        {
            // A new system context is used per call. ToList runs inside the using block, so the
            // results are materialized before the context is disposed.
            using (var swisContext = SwisContextFactory.CreateSystemContext())
            {
                // whereFunc is a Func, not an Expression, so Where binds to the in-memory
                // Enumerable.Where. Every call fetches all sites and filters them locally.
                return swisContext.Orion_Sites.Select(
                    site => new OrionSite
                    {
                        SiteID = site.SiteID,
                        Name = site.Name,
                        Host = site.Host,
                        Enabled = site.Enabled,
                        Website = site.Website,
                        Status = site.Status,
                        Tag = site.Tag
                    }).Where(whereFunc).ToList();
            }
        }

        private OrionSite GetSite(int id)
        {
            return GetOrionSites(o => o.ID == id).FirstOrDefault();
        }

        /// <summary>
        ///  Gets Orion site by hostname.
        /// </summary>
        /// <param name="hostname">Hostname of the site.</param>
        /// <returns>Orion Site for the host.</returns>
        public OrionSite GetOrionSiteByHostName(string hostname)
        {
            // Host is compared ignoring case; no match returns null.
            return GetOrionSites(site => site.Host.Equals(hostname, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        }

        /// <summary>
        ///  Gets Orion site by SiteID.
        /// </summary>
        /// <param name="siteId">SiteID for the site.</param>
        /// <returns>Orion Site for the SiteID.</returns>
        public OrionSite GetOrionSiteBySiteID(int siteId)
        {
            return GetOrionSites(o => o.SiteID == siteId).FirstOrDefault();
        }

        /// <summary>
        ///  Gets the local orion site.
        /// </summary>
        /// <returns>Local Orion Site instance.</returns>
        public OrionSite GetLocalOrionSite()
        {
            // Comes from OrionSite.LocalSite; no query is run.
            return OrionSite.LocalSite;
        }

        /// <summary>
        ///  Gets the SiteID of the local orion site.
        /// </summary>
        /// <returns>SiteID of the local orion site.</returns>
        public int GetLocalOrionSiteID()
        {
            return GetLocalOrionSite().SiteID;
        }

        /// <summary>
        /// Gets the collection of Orion sites configured.
        /// </summary>
        /// <returns>Collection of Orion Sites.</returns>
        public IEnumerable<OrionSite> GetSites()
        {
            // Always queries the service; the cached store is not used.
            return LoadOrionSites();
        }
    }
}
