/*
 * Caches string values per web request, keyed by a master and a field entity name, in a dictionary
 * stored in HttpContext.Current.Items under a fixed key, so entries last only for that request.
 * The add path creates the dictionary on first use under a static lock. The lookup path only reads
 * it and misses while it is absent. Both paths need a current HTTP context.
 */
namespace ValteMex.Orion.Core.Reporting.Presenters.Cache
{
    using System;
    using System.Collections.Generic;
    using System.Web;

    public class PresentersFactoryPerRequestCache : IPresentersFactoryCache
    {
        private const string ClosestManagedEntityKey = "Presenters_Cache_ClosestManagedEntitiesNames";

        private static readonly Lazy<PresentersFactoryPerRequestCache> _instance = new Lazy<PresentersFactoryPerRequestCache>(() => new PresentersFactoryPerRequestCache());
        private static object namesCacheLock = new object();
        
        /// <summary>
        ///   Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static PresentersFactoryPerRequestCache Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// A hit needs both the dictionary in Items and the combined key inside it. Otherwise the
        /// out value is null and the result is false.
        /// </summary>
        public bool TryGetClosestManagedEntityName(string masterEntityName, string fieldEntityName, out string foundEntityName)
        {
            if (HttpContext.Current.Items.Contains(ClosestManagedEntityKey))
            {
                var dictionary = HttpContext.Current.Items[ClosestManagedEntityKey] as Dictionary<string, string>;
                if (dictionary != null && dictionary.TryGetValue(CreateKey(masterEntityName, fieldEntityName), out foundEntityName))
                    return true;
            }

            foundEntityName = null;
            return false;
        }

        public void AddClosestManagedEntityName(string masterEntityName, string fieldEntityName, string value)
        {
            IDictionary<string, string> cache = GetNamesCacheExistingInSessionItems();
            var key = CreateKey(masterEntityName, fieldEntityName);
            cache[key] = value;
        }

        /// <summary>
        /// Gets or creates caching dictionary and then stores in HttpContext.Items
        /// </summary>
        private static IDictionary<string, string> GetNamesCacheExistingInSessionItems()
        {
            IDictionary<string, string> cache;
            // The check and the Add run as one step under the lock, because if two threads raced
            // to create the dictionary, Add on Items would throw for the key already present.
            lock (namesCacheLock) {
                if (HttpContext.Current.Items.Contains(ClosestManagedEntityKey)) {
                    cache = (Dictionary<string,string>) HttpContext.Current.Items[ClosestManagedEntityKey];
                }
                else {
                    cache = new Dictionary<string, string>();
                    HttpContext.Current.Items.Add(ClosestManagedEntityKey, cache);
                }
            }
            return cache;
        }

        /// <summary>
        /// Joins the names with a hyphen, so "Nodes" and "Volumes" give "Nodes-Volumes". Adding the
        /// same pair again overwrites the earlier value.
        /// </summary>
        private static string CreateKey(string masterEntityName, string fieldEntityName)
        {
            return masterEntityName + "-" + fieldEntityName;
        }
    }
}
