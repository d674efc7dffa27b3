/*
 * Hands out SWIS connection proxies and impersonated user names per Orion site. The local site is
 * served straight from SwisConnectionProxyPool. A remote site is looked up in OrionSitesCache and
 * routed to the connector registered under that site's tag. Connectors are found once through MEF
 * exports and kept in a static dictionary that every provider instance shares.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using ValteMex.Common.Threading;
using ValteMex.Orion.Core.Common.Caching;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Catalogs;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.Swis
{
    public class OrionSiteSwisProxyProvider : IOrionSiteSwisProxyProvider
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Initialize builds this on the first read of Value, and all provider instances then share
        /// the one dictionary for tag lookups.
        /// </summary>
        private static readonly LazyWithoutExceptionCache<Dictionary<string, IOrionSiteSwisConnector>> _connectors
            = new LazyWithoutExceptionCache<Dictionary<string, IOrionSiteSwisConnector>>(Initialize);

        private static Dictionary<string, IOrionSiteSwisConnector> Initialize()
        {
            var connectors = new Dictionary<string, IOrionSiteSwisConnector>();

            using (var container = new CompositionContainer(AppDomainCatalogSingleton.Instance))
            {
                foreach (var connector in container.GetExportedValues<IOrionSiteSwisConnector>())
                {
                    var tag = connector.Tag;
                    // The first export seen for a tag wins, and later ones with the same tag are
                    // logged and skipped, which also keeps Dictionary.Add from throwing.
                    if (connectors.ContainsKey(tag))
                    {
                        Log.WarnFormat("Ignoring SWIS connector with tag {0}, already registered", tag);
                        continue;
                    }
                    Log.DebugFormat("Registering SWIS connector with tag {0}", tag);
                    connectors.Add(tag, connector);
                }
            }
            return connectors;
        }

        private IOrionSiteSwisConnector GetConnector(string siteTag)
        {
            IOrionSiteSwisConnector connector;
            // An unregistered tag yields null rather than an exception.
            return !_connectors.Value.TryGetValue(siteTag, out connector) ? null : connector;
        }

        public SwisConnectionProxy CreateProxy(int siteId)
        {
            if (siteId == OrionSitesCache.Instance.GetLocalOrionSiteID())
            {
                var creator = SwisConnectionProxyPool.GetCreator();
                return creator.CreateSwisConnection();
            }

            var site = OrionSitesCache.Instance.GetOrionSiteBySiteID(siteId);
            if (site == null)
            {
                Log.WarnFormat("Unable to find remote site with siteId: {0}", siteId);
                return null;
            }

            var connector = GetConnector(site.Tag);
            // Null when no connector is registered for the site's tag.
            return connector?.GetProxy(siteId);
        }

        public string GetImpersonatedUserName(int siteId)
        {
            if (siteId == OrionSitesCache.Instance.GetLocalOrionSiteID())
            {
                // The local site has no impersonated name, so it returns null here, as unknown
                // sites and tags also do.
                return null;
            }

            var site = OrionSitesCache.Instance.GetOrionSiteBySiteID(siteId);
            if (site == null)
            {
                Log.WarnFormat("Unable to find remote site with siteId: {0}", siteId);
                return null;
            }

            var connector = GetConnector(site.Tag);
            return connector?.GetImpersonatedUserName(siteId);
        }
    }
}
