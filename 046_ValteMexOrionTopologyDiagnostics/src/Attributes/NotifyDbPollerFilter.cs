/*
 * Action filter that tells the DbPoller about each call to a controller or action marked with
 * NotifyDbPollerAttribute. Every request handled by this filter instance reports to the same
 * injected poller.
 */
using System.Linq;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.TopologyDiagnostics.WebApi.Services;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Attributes
{
    public sealed class NotifyDbPollerFilter : ActionFilterAttribute
    {
        readonly DbPoller _dbPoller;

        public NotifyDbPollerFilter(DbPoller dbPoller)
        {
            // Fails at construction, so OnActionExecuting can call the poller without a null
            // check.
            Require.NotNull(dbPoller, nameof(dbPoller));

            _dbPoller = dbPoller;
        }

        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            // A marker on either the controller class or the action method is enough; unmarked
            // actions never touch the poller.
            if (actionContext.ControllerContext.ControllerDescriptor.GetCustomAttributes<NotifyDbPollerAttribute>().Any() ||
                actionContext.ActionDescriptor.GetCustomAttributes<NotifyDbPollerAttribute>().Any())
            {
                _dbPoller.RegisterCall();
            }
        }
    }
}
