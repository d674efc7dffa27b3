/*
 * Allows saving on every persistent license repository, because CanSave ignores its argument and
 * always returns true.
 */
namespace ValteMex.Orion.Licensing.Store
{
    class WritablePersistentLicenseRepositorySaveEnabler : IPersistentLicenseRepositorySaveEnabler
    {
        public bool CanSave(IPersistentLicenseRepository persistentLicenseRepository) => true;
    }
}
