using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.CentralizedUpgrade
{
    /// <summary>
    /// Servers come from the current update session.
    /// </summary>
    public interface ICentralizedUpgradeServersProvider
    {
        /// <summary>
        /// Returns list of servers which shall be upgraded as a part of update session
        /// </summary>
        /// <returns>Array of <see cref="InstallationSessionOrionServer"/></returns>
        InstallationSessionOrionServer[] GetServers();
    }
}
