/*
 * Reads the current installation session from the repository on every call and returns its Orion
 * servers, so callers see the session as stored at that moment.
 */
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using System.Linq;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public class CentralizedUpgradeServersProvider : ICentralizedUpgradeServersProvider
    {
        private readonly IInstallationSessionRepository installationSessionRepository;

        public CentralizedUpgradeServersProvider(IInstallationSessionRepository installationSessionRepository)
        {
            Require.NotNull(installationSessionRepository, nameof(installationSessionRepository));
            this.installationSessionRepository = installationSessionRepository;
        }

        public InstallationSessionOrionServer[] GetServers()
        {
            var session = this.installationSessionRepository.GetCurrent();
            // ToArray builds a new array, so later changes to the session's server collection do
            // not alter the returned one.
            return session.OrionServers.ToArray();
        }
    }
}
