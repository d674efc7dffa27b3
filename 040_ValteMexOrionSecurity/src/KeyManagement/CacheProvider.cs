/*
 * Every CacheProvider instance exposes the same static SingleKeyCache.
 */
namespace ValteMex.Orion.Security.KeyManagement
{
    internal class CacheProvider : ICacheProvider
    {
        private static SingleKeyCache cache = new SingleKeyCache();

        public SingleKeyCache Value => cache;
    }
}
