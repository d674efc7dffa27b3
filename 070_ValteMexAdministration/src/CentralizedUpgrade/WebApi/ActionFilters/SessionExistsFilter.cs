using System.Net;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.CentralizedUpgrade.WebApi.ActionFilters
{
    /// <summary>
    /// Answers 404 to a request naming an installation session (a "sessionId" argument) that does
    /// not exist; requests without a session id pass.
    /// </summary>
    internal class SessionExistsFilter : ActionFilterAttribute
    {
        private const string SessionIdArgument = "sessionId";
        private readonly IInstallationSessionRepository sessionRepository;

        public SessionExistsFilter(IInstallationSessionRepository sessionRepository)
        {
            Require.NotNull(sessionRepository, nameof(sessionRepository));
            this.sessionRepository = sessionRepository;
        }

        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            if (actionContext.ActionArguments.TryGetValue(SessionIdArgument, out var value)
                && value is int sessionId
                && sessionRepository.Get(sessionId) == null)
            {
                actionContext.Response = actionContext.Request.CreateErrorResponse(HttpStatusCode.NotFound, $"Installation session {sessionId} does not exist.");
            }
        }
    }
}
