/*
 * Returns the main poller server of the current installation session from the repository. When
 * there is no current session, it returns null instead of failing.
 */
namespace ValteMex.Administration.Installer.Utils
{
    using ValteMex.Administration.Contract.AdminService.Session;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.Utils;

    public class InstallationSessionServerProvider : IInstallationSessionServerProvider
    {
        private readonly IInstallationSessionRepository installationSessionRepository;
        
        public InstallationSessionServerProvider(IInstallationSessionRepository installationSessionRepository)
        {
            Require.NotNull(installationSessionRepository, nameof(installationSessionRepository));

            this.installationSessionRepository = installationSessionRepository;
        }

        /// <summary>
        /// Returns null when no session exists; otherwise the result is whatever
        /// GetMainPollerServer returns for that session.
        /// </summary>
        public InstallationSessionOrionServer GetMainPoller()
        {
            var session = this.installationSessionRepository.GetCurrent();
            if (session == null)
            {
                return null;
            }

            return session.GetMainPollerServer();
        }
    }
}
