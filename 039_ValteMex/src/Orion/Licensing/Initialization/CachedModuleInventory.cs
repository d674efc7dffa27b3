/*
 * Memoizes the base module list in an array on the first Modules call; later calls reuse that
 * array until InvalidateCache resets it and IsCached reads false.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Licensing.Initialization
{
    class CachedModuleInventory : ModuleInventory, ICachedModuleInventory
    {
        private Entry[] _cachedEntries = null;

        public bool IsCached => _cachedEntries != null;

        public override IEnumerable<Entry> Modules() => _cachedEntries = _cachedEntries ?? base.Modules().ToArray();

        public void InvalidateCache() => _cachedEntries = null;
    }
}
