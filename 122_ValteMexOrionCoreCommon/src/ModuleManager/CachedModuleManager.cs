using System;

namespace ValteMex.Orion.Core.Common.ModuleManager
{
    /// <summary>
    /// Asks SWIS whether a module is installed, and keeps each answer for the given interval.
    /// </summary>
    class CachedModuleManager : IModuleManager
    {
        private readonly ExpirableCache<string, bool> cache;

        public CachedModuleManager(int cacheIntervalInSeconds)
            : this(cacheIntervalInSeconds, new SwisModuleManager())
        {
        }

        internal CachedModuleManager(int cacheIntervalInSeconds, IModuleManager moduleManager)
        {
            if (moduleManager == null) throw new ArgumentNullException(nameof(moduleManager));
            cache = new ExpirableCache<string, bool>(TimeSpan.FromSeconds(cacheIntervalInSeconds), moduleManager.IsThereModule);
        }

        public bool IsThereModule(string moduleName)
        {
            return cache[moduleName ?? string.Empty];
        }
    }
}
