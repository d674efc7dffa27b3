/*
 * Serves the EULA text under api/eula in the culture of the current UI thread. It also holds a
 * private helper that, once a database is configured and a current installation session exists,
 * moves that session's stage through the session repository. The constructor null-checks the
 * provider, the repository and the logger factory, and it builds a logger bound to this controller
 * instance.
 */
namespace ValteMex.Administration.Installer.WebApi
{
    using System.Net.Http;
    using System.Web.Http;

    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.Installer.EULA;
    using ValteMex.Administration.Installer.ErrorHandler;
    using ValteMex.Administration.Contract.AdminService.Session;
    using ValteMex.Administration.Common;
    using ValteMex.Administration.Contract.Logger;

    [RoutePrefix("api/eula")]
    public class EulaController : BaseApiController
    {
        private readonly IEulaProvider eulaProvider;
        private readonly IInstallationSessionRepository sessionRepository;
        private readonly IDbAccessDetector dbAccessDetector;
        private readonly ILogger log;

        public EulaController(
            IHttpResponseAdapter httpResponseAdapter,
            IEulaProvider eulaProvider,
            IInstallationSessionRepository sessionRepository,
            IDbAccessDetector dbAccessDetector,
            ILoggerFactory loggerFactory)
            : base(httpResponseAdapter)
        {
            Require.NotNull(eulaProvider, nameof(eulaProvider));
            Require.NotNull(sessionRepository, nameof(sessionRepository));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.eulaProvider = eulaProvider;
            this.sessionRepository = sessionRepository;
            this.dbAccessDetector = dbAccessDetector;
            // The factory receives the controller itself, so log entries are tied to this
            // instance.
            this.log = loggerFactory.Create(this);
        }

        [HttpGet]
        [Route("")]
        public HttpResponseMessage Get()
        {
            // Logged before HandleExecution, so the entry is written even when fetching the EULA
            // fails.
            this.log.Info("Requested EULA page");
            // CurrentUICulture is read on the thread handling the request, so the EULA language
            // follows that thread's UI culture.
            return HandleExecution(() => OkResponse(eulaProvider.GetEula(System.Globalization.CultureInfo.CurrentUICulture)));
        }

        private void SetEulaStageIfCentralizedUpgradeSessionExists()
        {
            // The database check comes first, so the repository is only asked for the current
            // session once the detector reports a configured database.
            if (!dbAccessDetector.IsDbConfigured())
            {
                return;
            }

            var session = sessionRepository.GetCurrent();

            // With no current session there is nothing to update, and the method returns without
            // touching the repository.
            if (session == null)
            {
                return;
            }

            if (session.Stage == InstallationSessionStage.Eula ||
                session.Stage == InstallationSessionStage.Eula)
            {
                sessionRepository.SetStage(session.SessionId, InstallationSessionStage.Eula);
            }
        }
    }
}
