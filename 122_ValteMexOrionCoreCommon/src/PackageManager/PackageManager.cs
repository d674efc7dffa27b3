/*
 * Exposes one shared uncached package manager and one shared cached manager that refreshes every
 * 360 seconds; CreateInstanceWithCache builds further cached managers with other intervals.
 */
namespace ValteMex.Orion.Core.Common.PackageManager
{
    public static class PackageManager
    {
        public static readonly IPackageManager Instance = new SwisPackageManager();
        public static readonly IPackageManager InstanceWithCache = CreateInstanceWithCache(360);

        public static IPackageManager CreateInstanceWithCache(int cacheIntervalInSeconds) => new CachedPackageManager(new SwisPackageManager(), cacheIntervalInSeconds);
    }
}
