/*
 * Exposes one registry-backed ancillary store, created once by the static property initializer.
 */
namespace ValteMex.Licensing.Gen4.Store
{
    internal static class AncillaryStoreFactory
    {
        private static IAncillaryStore GetStore()
        {
            return new RegistryAncillaryStore(null);
        }

        public static IAncillaryStore Store { get; } = GetStore();
    }
}
