/*
 * Web API controller under api/services that lists services, triggers operations on them and
 * serves an icon for each service's executable. The operation routes hand the request to the
 * service manager and return when it returns, without reporting results. The icon route resolves
 * the executable path, extracts its icon or falls back to the entry assembly's icon, and returns
 * it as PNG with Last-Modified and Expires headers. Every action checks for a null service manager
 * before using it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Web.Http;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Logging;

namespace ValteMex.Administration.ServiceManager.WebApi
{
	[RoutePrefix("api/services")]
	public class ServicesController : ApiController
	{
		private readonly IServiceManager serviceManager;

		public ServicesController(IServiceManager serviceManager)
		{
			this.serviceManager = serviceManager;
		}
		
		private static Log log = new Log();

		public class ServicesOperationResult
		{
			public string ServiceName { get; set; }
			public ServiceOperationResult.ResultType OperationResultType { get; set; }
		}
		
		[HttpGet]
		[Route("get")]
		public IEnumerable<OrionService> Get()
		{
			// A null service manager yields an empty list instead of an error.
			if(serviceManager == null)
				return Enumerable.Empty<OrionService>();

			return serviceManager.EnumerateOrionServices();
		}
		
		[HttpGet]
		[Route("start")]
		public void StartService(string serviceName)
		{
			// The null-conditional call makes the request do nothing when no service manager is
			// set, and the returned tasks are discarded.
			serviceManager?.DoAsync(ServiceOperation.Start, serviceName);
		}

		[HttpGet]
		[Route("stop")]
		public void StopService(string serviceName)
		{
			serviceManager?.DoAsync(ServiceOperation.Stop, serviceName);
		}

		[HttpGet]
		[Route("restart")]
		public void RestartService(string serviceName)
		{
			// Restart blocks this request until all stops have finished and the starts have
			// been issued.
			serviceManager?.DoAsync(ServiceOperation.Restart, serviceName);
		}
		
		[HttpGet]
		[Route("startAll")]
		public void StartAllServices()
		{
			serviceManager?.DoAllAsync(ServiceOperation.Start);
		}
		
		[HttpGet]
		[Route("stopAll")]
		public void StopAllServices()
		{
			serviceManager?.DoAllAsync(ServiceOperation.Stop);
		}
		
		[HttpGet]
		[Route("restartAll")]
		public void RestartAllServices()
		{
			serviceManager?.DoAllAsync(ServiceOperation.Restart);
		}

		[HttpGet]
		[Route("getServiceIcon")]
		public HttpResponseMessage GetServiceIcon(string serviceName)
		{
			if (serviceManager != null)
			{
				string executable = serviceManager.GetServiceExecutable(serviceName);
				
				// A missing or empty executable path falls back to the default icon, so only a
				// failure to extract that default icon makes this request throw.
				var icon = GetIcon(executable).ToBitmap();
				MemoryStream ms = new MemoryStream();
				icon.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
				var iconBytes = ms.ToArray();
				HttpResponseMessage response = new HttpResponseMessage(HttpStatusCode.OK);
				response.Content = new ByteArrayContent(iconBytes);
				response.Content.Headers.LastModified = GetLastModified(executable);
				// Clients may cache the icon for 20 minutes from the time of this response.
				response.Content.Headers.Expires = new DateTimeOffset(DateTime.UtcNow) + TimeSpan.FromMinutes(20);
				response.Content.Headers.ContentType = new MediaTypeHeaderValue(@"image/png");
				return response;
			}
			else
			{
				// Without a service manager the route answers 401 with no body.
				return new HttpResponseMessage(HttpStatusCode.Unauthorized);
			}
		}

		private DateTimeOffset GetLastModified(string executable)
		{
			// Last Modified is set to Process Start Time by Default
			DateTime lastModified = System.Diagnostics.Process.GetCurrentProcess().StartTime;
			try
			{
				// File.Exists returns false for a null or empty path, so such paths keep the
				// process start time.
				if (System.IO.File.Exists(executable))
				{
					lastModified = File.GetLastWriteTimeUtc(executable);
				}
			}
			catch (Exception ex)
			{
				log.DebugFormat("Cannot get last modified time (UTC) for '{0}', {1}", executable, ex);
			}
			
			// GetLastWriteTimeUtc gives a UTC time, so the offset here is zero, while the process
			// start time fallback is local and keeps the local offset.
			return new DateTimeOffset(lastModified);
		}

		private Icon GetIcon(string executable)
		{
			try
			{
				if (!String.IsNullOrEmpty(executable) && System.IO.File.Exists(executable))
				{
					return Icon.ExtractAssociatedIcon(executable);
				}
			}
			catch (Exception ex)
			{
				log.DebugFormat("Cannot get icon for '{0}', {1}", executable, ex);
			}

			return GeDefaultIcon();
		}

		private Icon GeDefaultIcon()
		{
			// 'service' is only the name written to the log when the entry assembly's location
			// cannot be read.
			string executable = "service";
			try
			{
				executable = Assembly.GetEntryAssembly().Location;
				var icon = Icon.ExtractAssociatedIcon(executable);
				return icon;
			}
			catch (Exception ex)
			{
				log.ErrorFormat("Cannot get icon for '{0}', {1}", executable, ex);
				// Rethrowing makes the icon request fail when even the default icon cannot be
				// extracted.
				throw;
			}
		}
	}
}
