/*
 * No-op IPresentersFactoryCache, exposed as a lazily created singleton. Lookups always miss and
 * additions are discarded, so callers recompute every value.
 */
namespace ValteMex.Orion.Core.Reporting.Presenters.Cache
{
    using System;

    public class NullPresentersFactoryCache : IPresentersFactoryCache
    {
        private static readonly Lazy<NullPresentersFactoryCache> _instance = new Lazy<NullPresentersFactoryCache>(() => new NullPresentersFactoryCache());

        /// <summary>
        ///   Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static NullPresentersFactoryCache Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// Always reports a miss with a null result, whatever names are passed.
        /// </summary>
        public bool TryGetClosestManagedEntityName(string masterEntityName, string fieldEntityName, out string foundEntityName)
        {
            foundEntityName = null;
            return false;
        }

        public void AddClosestManagedEntityName(string masterEntityName, string fieldEntityName, string value)
        {
            return;
        }
    }
}
