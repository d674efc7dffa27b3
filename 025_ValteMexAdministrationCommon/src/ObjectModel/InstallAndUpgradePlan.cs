using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// What the main poller's upgrade installs and upgrades, kept in the session values so that
    /// pre-staged files and the additional pollers follow the same plan.
    /// </summary>
    public class InstallAndUpgradePlan
    {
        public UpdateMode UpdateMode { get; set; }

        public ProductListItem[] ProductsToInstall { get; set; } = new ProductListItem[0];

        public InstalledProduct[] ProductsToUpgrade { get; set; } = new InstalledProduct[0];

        public Feature[] Features { get; set; } = new Feature[0];

        /// <summary>
        /// The scalability engines still to be updated once the main poller is.
        /// </summary>
        public InstallationSessionOrionServer[] UpdatableServers { get; set; } = new InstallationSessionOrionServer[0];
    }
}
