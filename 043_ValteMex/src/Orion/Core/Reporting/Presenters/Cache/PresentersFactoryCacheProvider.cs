namespace ValteMex.Orion.Core.Reporting.Presenters.Cache
{
    /// <summary>
    /// Provides instance of cache used to cache repeating calculations in reporting. It provides cache to the Presenters factory.
    /// <para>Cache provider will be used for SWIS queries' results and entities' relations detection to cache it temporarily during a single Asp.Net request and avoid repeating the same database query.</para>
    /// </summary>
    public class PresentersFactoryCacheProvider
    {
        /// <summary>
        ///   Gets a value indicating whether cache for presenters factory methods is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if cache enabled; otherwise, <c>false</c>.
        /// </value>
        internal static bool CacheEnabled { get; set; } = true;

        /// <summary>
        /// CacheEnabled is read on every call, so switching it takes effect on the next lookup.
        /// When it is off, the no-op cache is returned.
        /// </summary>
        public static IPresentersFactoryCache GetCache()
        {
            return CacheEnabled ? PresentersFactoryPerRequestCache.Instance : NullPresentersFactoryCache.Instance;
        }
    }
}
