/*
 * Action filter that answers repeated requests from one process-wide in-memory cache of JSON
 * response bodies. Before the action runs it builds a key from the controller, action and argument
 * values. On a hit it returns 200 with the stored string and the action is skipped. On a miss it
 * saves the key in the request properties, and after the action a successful response with content
 * is read as a string and stored under that key with the attribute's expiration.
 */
using ValteMex.Logging;
using System;
using System.Collections;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Caching;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Attributes
{
	public sealed class CacheResultAttribute : ActionFilterAttribute
	{
		private static readonly Log s_logger = new Log(typeof(CacheResultAttribute));
		private static readonly MemoryCache s_cache = new MemoryCache("ValteMex.Orion.TopologyDiagnostics.WebApi.CacheResultAttribute");
		private const string CacheKeyProperty = "__CacheResultAttribute_CacheKey";

		/// <summary>
		/// Seconds; 0 means no sliding expiration.
		/// </summary>
		public int SlidingExpiration { get; set; }

		/// <summary>
		/// Seconds counted from the moment of storing; 0 means no absolute expiration, so with both
		/// at 0 an entry stays until the cache evicts it.
		/// </summary>
		public int Duration { get; set; }

		public override void OnActionExecuting(HttpActionContext context)
		{
			var cacheKey = CreateCacheKey(context);
			var cachedResult = s_cache.Get(cacheKey) as string;
			if (cachedResult != null)
			{
				context.Response = context.Request.CreateResponse(HttpStatusCode.OK);
				context.Response.Content = new StringContent(cachedResult, Encoding.UTF8, "application/json");
				return;
			}

			// Only a miss records the key, so a reply served from the cache is never stored again.
			context.Request.Properties[CacheKeyProperty] = cacheKey;
		}

		public override async Task OnActionExecutedAsync(HttpActionExecutedContext context, CancellationToken cancellationToken)
		{
			if (context.Exception != null || context.Response.Content == null || !context.Response.IsSuccessStatusCode)
			{
				return;
			}

			if (context.Request.Properties.TryGetValue(CacheKeyProperty, out var value))
			{
				if (value is string cacheKey)
				{
					try
					{
						var responseMessage = await context.Response.Content.ReadAsStringAsync().ConfigureAwait(false);
						s_cache.Add(cacheKey, responseMessage, CreateCacheItemPolicy());
					}
					catch (Exception ex)
					{
						s_logger.Error("An error occured while serializing the HttpContent. This request won't be cached.", ex);
					}
				}
			}
		}

		private string CreateCacheKey(HttpActionContext context)
		{
			var keyBuilder = new StringBuilder();
			keyBuilder.Append(context.ControllerContext.ControllerDescriptor.ControllerName);
			keyBuilder.Append('.');
			keyBuilder.Append(context.ActionDescriptor.ActionName);

			var arguments = context.ActionArguments as IDictionary;
			// Argument values are appended by their ToString in dictionary order, e.g.
			// GetNodeDetails with nodeId 5 on TopologyDiagnosticsController gives
			// TopologyDiagnostics.GetNodeDetails.5.
			foreach (var arg in arguments.Values)
			{
				keyBuilder.Append('.');
				keyBuilder.Append(arg);
			}
			return keyBuilder.ToString();
		}

		private CacheItemPolicy CreateCacheItemPolicy()
		{
			var cacheItemPolicy = new CacheItemPolicy();
			if (SlidingExpiration != 0)
			{
				cacheItemPolicy.SlidingExpiration = TimeSpan.FromSeconds(SlidingExpiration);
			}
			if (Duration != 0)
			{
				cacheItemPolicy.AbsoluteExpiration = DateTimeOffset.Now.AddSeconds(Duration);
			}
			return cacheItemPolicy;
		}
	}
}
