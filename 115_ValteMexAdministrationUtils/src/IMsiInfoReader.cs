namespace ValteMex.Administration.Utils
{
    public interface IMsiInfoReader
    {
        /// <summary>
        /// Gets information from MSI database for provided <paramref name="msiFileName"/>.
        /// </summary>
        /// <param name="msiFileName">Absolute filename for msi package.</param>
        /// <returns><see cref="MsiDatabaseInfo"/></returns>
        MsiDatabaseInfo GetMsiInfo(string msiFileName);

        /// <summary>
        /// Gets information from MSI database for registered product with provided <paramref name="upgradeCode"/>.
        /// </summary>
        /// <param name="upgradeCode">The upgrade code of installed product.</param>
        /// <returns><see cref="MsiDatabaseInfo"/></returns>
        MsiDatabaseInfo GetInstalledProductInfo(string upgradeCode);
    }
}
