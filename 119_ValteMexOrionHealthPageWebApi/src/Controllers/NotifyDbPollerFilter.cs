/*
 * Action filter that calls RegisterCall on its DbPoller before an action runs, but only when the
 * controller class or the action method carries NotifyDbPollerAttribute. Its poller comes through
 * the constructor, not attribute arguments.
 */
using System.Linq;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using ValteMex.Orion.HealthPage.WebApi.Hubs;

namespace ValteMex.Orion.HealthPage.WebApi.Controllers
{
    public class NotifyDbPollerFilter : ActionFilterAttribute
    {
        private readonly DbPoller dbPoller;

        public NotifyDbPollerFilter(DbPoller dbPoller)
        {
            this.dbPoller = dbPoller;
        }

        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            if (actionContext.ControllerContext.ControllerDescriptor.GetCustomAttributes<NotifyDbPollerAttribute>().Any() || 
                actionContext.ActionDescriptor.GetCustomAttributes<NotifyDbPollerAttribute>().Any())
            {
                dbPoller.RegisterCall();
            }
        }
    }
}
