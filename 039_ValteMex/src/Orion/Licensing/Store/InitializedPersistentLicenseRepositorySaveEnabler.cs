/*
 * Saving is allowed only for a repository that is both initialized and not initialized from an
 * empty repository, and a null repository throws ArgumentNullException instead of returning false.
 */
namespace ValteMex.Orion.Licensing.Store
{
    using System;

    /// <summary>
    /// Initialized repository is save-enabled when not initialized from empty repository
    /// </summary>
    internal class InitializedPersistentLicenseRepositorySaveEnabler : IPersistentLicenseRepositorySaveEnabler
    {
        public bool CanSave(IPersistentLicenseRepository persistentLicenseRepository)
        {
            if (persistentLicenseRepository == null)
            {
                throw new ArgumentNullException(nameof(persistentLicenseRepository));
            }

            return persistentLicenseRepository.Initialized && !persistentLicenseRepository.InitializedFromEmptyRepository;
        }
    }
}
