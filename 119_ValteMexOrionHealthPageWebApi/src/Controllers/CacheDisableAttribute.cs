/*
 * Action filter that, after the action runs, marks any response as private, no-cache, no-store,
 * max-age zero and must-revalidate, so each request is fetched fresh. When there is no response,
 * headers are not touched.
 */
using System;
using System.Net.Http.Headers;
using System.Web.Http.Filters;

namespace ValteMex.Orion.HealthPage.WebApi.Controllers
{
    public class CacheDisableAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuted(HttpActionExecutedContext context)
        {
            if (context.Response != null)
            {
                context.Response.Headers.CacheControl = new CacheControlHeaderValue
                {
                    Public = false,
                    Private = true,
                    NoCache = true,
                    NoStore = true,
                    MaxAge = new TimeSpan(0),
                    MustRevalidate = true
                };
            }
            base.OnActionExecuted(context);
        }
    }
}
