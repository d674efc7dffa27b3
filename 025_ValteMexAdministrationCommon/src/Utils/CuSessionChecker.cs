/*
 * Reports whether an installation session is current, and returns it, but consults the session
 * repository only when the database detector says a database is configured; otherwise the answer
 * is false or null without touching the repository. Both methods query the repository afresh on
 * each call, so nothing is cached between them.
 */
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common.Utils
{
    public class CuSessionChecker : ICuSessionChecker
    {
        private readonly IDbAccessDetector dbAccessDetector;
        private readonly IInstallationSessionRepository installationSessionRepository;

        /// <summary>
        /// Both dependencies are required, so a null argument fails here rather than on first use.
        /// </summary>
        public CuSessionChecker(IDbAccessDetector dbAccessDetector, IInstallationSessionRepository installationSessionRepository)
        {
            Require.NotNull(dbAccessDetector, nameof(dbAccessDetector));
            Require.NotNull(installationSessionRepository, nameof(installationSessionRepository));

            this.dbAccessDetector = dbAccessDetector;
            this.installationSessionRepository = installationSessionRepository;
        }

        public bool IsCuSessionActive()
        {
            return dbAccessDetector.IsDbConfigured() && installationSessionRepository.GetCurrent() != null;
        }

        public InstallationSession GetCurrentInstallationSession()
        {
            if (!dbAccessDetector.IsDbConfigured())
            {
                return null;
            }
            return installationSessionRepository.GetCurrent();
        }
    }
}
