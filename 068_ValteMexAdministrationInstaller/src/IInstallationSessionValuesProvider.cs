#region

using ValteMex.Administration.Common.ObjectModel;
using ValteMex.ReleaseManagement.Model;

#endregion

namespace ValteMex.Administration.Installer
{
    /// <summary>
    /// Provides session values and their changes handled by this interface only after session fix.
    /// </summary>
    public interface IInstallationSessionValuesProvider
    {
        /// <summary>
        /// Get main poller target products, those products are product to be upgraded/installed on main poller.
        /// </summary>
        PackageReference[] GetMainPollerTargetProducts();

        /// <summary>
        /// Set main poller target products, those products are product to be upgraded/installed on main poller.
        /// </summary>
        /// <param name="installedProducts">Principal interest when we are installing scalability engine after main poller, list of installed products on main poller server</param>
        void SetMainPollerTargetProducts(PackageReference[] installedProducts);

        /// <summary>
        /// Sets the install upgrade plan.
        /// </summary>
        /// <param name="upgradePlan">InstallAndUpgradePlan object containing information about main and additional products.</param>
        void SetInstallUpgradePlan(InstallAndUpgradePlan upgradePlan);

        /// <summary>
        /// Gets the install upgrade plan.
        /// </summary>
        /// <returns>InstallAndUpgradePlan instance containing installed products or null if they are not set in the session.</returns>
        InstallAndUpgradePlan GetInstallUpgradePlan();

        /// <summary>
        /// Returns the features chosen for the main poller.
        /// </summary>
        string[] GetMainPollerTargetFeatures();

        /// <summary>
        /// The status is stored and read back through the session.
        /// </summary>
        void SetUpdatesAvailableStatus(UpdatesAvailableStatus status);

        UpdatesAvailableStatus GetUpdatesAvailableStatus();

        /// <summary>
        /// Holds data about what started this session.
        /// </summary>
        void SetSessionStarterData(SessionStarterData sessionStarterData);
        SessionStarterData GetSessionStarterData();
    }
}
