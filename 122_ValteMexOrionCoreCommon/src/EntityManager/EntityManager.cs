/*
 * Provides entity managers. Instance queries on every call, while InstanceWithCache is one shared
 * cached manager with a 360-second interval, created when the class initializes.
 */
namespace ValteMex.Orion.Core.Common.EntityManager
{
    public static class EntityManager
    {
        public static IEntityManager CreateInstanceWithCache(int cacheIntervalInSeconds)
        {
            return new CachedEntityManager(cacheIntervalInSeconds);
        }

        public static readonly IEntityManager Instance = new SwisEntityManager();

        public static readonly IEntityManager InstanceWithCache = CreateInstanceWithCache(360);
    }
}
