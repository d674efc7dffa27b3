/*
 * Extends the module inventory contract with a cache-state query and a reset.
 */
namespace ValteMex.Orion.Licensing.Initialization
{
    interface ICachedModuleInventory : IModuleInventory
    {
        bool IsCached { get; }

        void InvalidateCache();
    }
}
