/*
 * Action filter that, after any action produces a response, replaces its Cache-Control header so
 * browsers and proxies neither store nor reuse it and must revalidate on every request.
 */
using System;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Http.Filters;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Attributes
{
	public sealed class CacheDisableAttribute : ActionFilterAttribute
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
					MaxAge = TimeSpan.FromSeconds(0),
					MustRevalidate = true
				};
			}

			base.OnActionExecuted(context);
		}
	}
}
