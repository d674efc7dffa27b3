/*
 * Declares one check deciding whether a given persistent repository may save.
 */
namespace ValteMex.Orion.Licensing.Store
{
    internal interface IPersistentLicenseRepositorySaveEnabler
    {
        bool CanSave(IPersistentLicenseRepository persistentLicenseRepository);
    }
}
