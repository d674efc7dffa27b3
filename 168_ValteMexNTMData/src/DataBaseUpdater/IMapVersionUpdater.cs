using ValteMex.NTM.Common.Helpers;
namespace ValteMex.NTM.Data.DataBaseUpdater
{
    /// <summary>
    /// Interface for managing map versions and updates.
    /// </summary>
    public interface IMapVersionUpdater
    {
        /// <summary>
        /// Checks the current map version against the database version.
        /// </summary>
        VersionCheckResult CheckMapVersion();

        /// <summary>
        /// Updates the map to ensure compatibility with the current database version.
        /// </summary>
        void UpdateMap();

        /// <summary>
        /// Retrieves the current map version.
        /// </summary>
        /// <returns>The current map version as a string.</returns>
        string GetMapVersion();
    }
}
