/*
 * Runs after each action it decorates and rewrites the Cache-Control header so clients and proxies
 * treat the response as private, unstored and always in need of revalidation.
 */
using System;
using System.Net.Http.Headers;
using System.Web.Http.Filters;

namespace ValteMex.Orion.Diagnostics.WebApi.Controllers
{
    public class CacheDisableAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuted(HttpActionExecutedContext context)
        {
            // Without a response there is no header to set; the base filter still runs in either
            // case.
            if (context.Response != null)
            {
                context.Response.Headers.CacheControl = new CacheControlHeaderValue()
                {
                    Public = false,
                    Private = true,
                    NoCache = true,
                    NoStore = true,
                    MaxAge = TimeSpan.FromSeconds(0),
                    MustRevalidate = true
                };
            }
            base.OnActionExecuted(context);
        }
    }
}
