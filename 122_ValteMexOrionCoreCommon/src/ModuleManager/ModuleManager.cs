/*
 * Exposes two shared IModuleManager instances: a SwisModuleManager that queries on every call, and
 * a CachedModuleManager built with 360 as its interval in seconds. CreateInstanceWithCache builds
 * further cached managers with other intervals.
 */
using System.Diagnostics.CodeAnalysis;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleManager
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public static class ModuleManager
    {
        public static readonly IModuleManager Instance = new SwisModuleManager();
        public static readonly IModuleManager InstanceWithCache = CreateInstanceWithCache(360);

        public static IModuleManager CreateInstanceWithCache(int cacheIntervalInSeconds)
        {
            return new CachedModuleManager(cacheIntervalInSeconds);
        }
    }
}
